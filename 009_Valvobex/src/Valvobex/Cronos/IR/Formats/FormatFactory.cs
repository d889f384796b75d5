using System.Collections.Generic;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>A format plugin that opens container streams holding other formats.</summary>
    public interface IContainerFormatPlugin : IFormatPlugin
    {
        IFormat Create(Stream stream);
    }

    /// <summary>The format plugins known to the process.</summary>
    public sealed class FormatFactory
    {
        private static readonly FormatFactory _instance = new FormatFactory();
        private readonly List<IFormatPlugin> _formatPlugins = new List<IFormatPlugin>();

        private FormatFactory()
        {
        }

        public static FormatFactory Instance
        {
            get { return _instance; }
        }

        public List<IFormatPlugin> FormatPlugins
        {
            get { return _formatPlugins; }
        }
    }
}
