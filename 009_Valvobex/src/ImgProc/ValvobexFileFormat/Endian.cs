/*
 * Names the two byte orders a multi-byte value can be stored in.
 */
namespace ImgProc.ValvobexFileFormat {
    public enum Endian {
        BigEndian, LittleEndian
    };
}
