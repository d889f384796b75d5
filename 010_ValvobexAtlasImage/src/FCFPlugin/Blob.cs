/*
 * Holds an FCFChunk together with a byte array; the class defines no behavior.
 */
using Valvobex.Atlas.Image.FCFPlugin.IO;
using Valvobex.Atlas.Image.FCFPlugin.IO.FCF;

namespace Valvobex.Atlas.Image.FCFPlugin
{
    internal class Blob
    {
        internal FCFChunk _chunk;
        internal byte[] _data;
    }
}
