using System;
using System.IO;
using Xunit;

namespace Palette_Generator.Tests
{
    public class Form1Tests
    {
        static void InAnotherWorkingFolder(Action action)
        {
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Path.GetTempPath());
            try
            {
                action();
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }

        [Fact]
        public void Starts_FromAnotherWorkingFolder()
        {
            InAnotherWorkingFolder(() => new Form1().Dispose());
        }
    }
}
