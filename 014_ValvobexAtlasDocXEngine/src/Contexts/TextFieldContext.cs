/*
 * Text field state with nothing beyond its grouped base class.
 */
namespace Valvobex.Atlas.DocXEngine.Contexts
{
    internal class TextFieldContext : GrouppedFieldContext
    {
    }
}
