/*
 * Text field tagged with the FOREACH word id; both init overrides only forward to TextField and
 * add no behaviour of their own.
 */
namespace Valvobex.Atlas.DocXEngine.TemplateParts
{
    public class TextForEachField : TextField
    {
        public const string WordId = "FOREACH";

        public override void InitObjectType(string[] fieldTypeSplit)
        {
            base.InitObjectType(fieldTypeSplit);
        }

        public override void InitObjectAdditional(string[] fieldSplit)
        {
            base.InitObjectAdditional(fieldSplit);
        }
    }
}
