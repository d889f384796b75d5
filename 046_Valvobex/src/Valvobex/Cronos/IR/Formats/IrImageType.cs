/*
 * Enumerates image file kinds, from Fff and JpgFff through the Thv models to PpmArgb32 and Yuy2.
 */
namespace Valvobex.Cronos.IR.Formats
{
    public enum IrImageType
    {
        Fff,
        Fsq,
        Jpg,
        JpgFff,
        Ptw,
        Fpf,
        Seq,
        Sfmov,
        Img,
        Thv400,
        Thv500,
        Thv900,
        Thv1000,
        PpmArgb32,
        Yuy2
    }
}
