/*
 * Base state for one template field being processed: its expressions, entry count, source template
 * Field and three id strings.
 */
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using System.Collections.Generic;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
    public abstract class FieldContext
    {
        public int TotalEntries { get; set; }
        public List<FieldExpression> FieldExpressions { get; set; }
        public Field TemplateField { get; set; }
        public string NewUniqueId { get; set; }
        public string NewRefId { get; set; }
        public string NewWordId { get; set; }


        /// <summary>
        /// Generates NewUniqueId and NewRefId only when they are null, so preset values survive,
        /// and NewWordId is left untouched.
        /// </summary>
        public virtual void Initialize()
        {
            if (NewUniqueId == null)
                NewUniqueId = IdHelpers.GenerateNewGuid();

            if (NewRefId == null)
                NewRefId = IdHelpers.GenerateNewReferenceId();
        }
    }
}
