/*
 * Adds a settable GroupContext to the shared field state of FieldContext.
 */
namespace Valvobex.Atlas.DocXEngine.Contexts
{
    public abstract class GrouppedFieldContext : FieldContext
    {
        public GroupContext GroupContext { get; set; }
    }
}
