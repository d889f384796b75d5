/*
 * Kinds of document update; UpdateAll is zero, the enum's default value.
 */
namespace Valvobex.Atlas.DocXEngine
{
    public enum UpdateActions
    {
        UpdateAll = 0,
        AddedImage = 1,
        UpdatedImage = 2,
        RemovedImage = 3,
        UpdateVariables = 4,
    }
}
