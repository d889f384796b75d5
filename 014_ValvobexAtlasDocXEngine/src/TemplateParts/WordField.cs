using System.Collections.Generic;
using Valvobex.Atlas.DocXEngine.Targets;

namespace Valvobex.Atlas.DocXEngine.TemplateParts
{
    /// <summary>
    /// Information about a 'governed' property.
    /// 
    /// For a MERGEFIELD instance this means a field that has been declared with a PropertyName, for
    /// non-MERGEFIELD types, where provided, the PropertyName is inferred.
    /// </summary>
    public class WordField
    {
        /// <summary>
        /// Null for non-MERGEFIELD fields when no property name could be inferred.
        /// </summary>
        public string PropertyName { get; set; }
        public IDocElement Code { get; set; }
        public IDocElement Start { get; set; }
        public IDocElement End { get; set; }

        private List<IDocElement> texts; 
        /// <summary>
        /// Created lazily, so this property never returns null.
        /// </summary>
        public List<IDocElement> Texts {
            get { return texts ?? (texts = new List<IDocElement>()); }
        }
    }
}
