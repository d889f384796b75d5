// Stand-in for the FCF container writer of the Cronos IO library (Valvobex.Cronos.Fundamentals.IO),
// which is not in the repo and whose container layout the repo does not describe. The recorder
// reaches it only for SeqX recordings, which nothing switches on; writing a block is refused.
using System;
using System.IO;

namespace Valvobex.Cronos.Fundamentals.IO
{
    public class FcfBase
    {
        /// <summary>The IR data chunk id; its real value is not known here.</summary>
        public static readonly Guid GuidIrData = Guid.Empty;
    }

    public class FcfWriter
    {
        public FcfWriter(Stream stream, string name, Guid id)
        {
            throw new NotSupportedException("The FCF container layout is not available.");
        }

        public void Close()
        {
        }
    }
}
