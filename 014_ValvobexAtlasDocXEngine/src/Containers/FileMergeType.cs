/*
 * Numbers the kinds of file merge, from undefined up to XML patch.
 */
namespace Valvobex.Atlas.DocXEngine.Containers
{
    public enum FileMergeType
    {
        NotDefined = 0,
        AddFile = 1,
        DeleteFile = 2,
        PatchFile = 3,
        ReplaceFile = 4,
        XmlPatch = 5,
    }
}
