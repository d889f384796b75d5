using System;
using System.Windows.Forms;

namespace Palette_Generator
{
    static class Program
    {
        public static string[] Args { get; private set; }

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        #pragma warning disable IDE0060
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Reads arguments passed through ClickOnce activation. This throws when the app is
                // started another way; the command line is then used.
                Args = AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData;
            }
            catch
            {

            }
            if (Args == null)
            {
                Args = args;
            }
            #pragma warning restore IDE0060
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
