/*
 * Summary field state: a list of rows, each holding its own GroupContext and field contexts, plus
 * one AffectedRow.
 */
using System.Collections.Generic;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
    public class SummaryRowContext
    {
        public GroupContext GroupContext { get; set; }

        private List<FieldContext> fieldContexts;
        /// <summary>
        /// Created on first read and has no setter, so callers never get null and always add to the
        /// same list.
        /// </summary>
        public List<FieldContext> FieldContexts
        {
            get
            {
                if (fieldContexts == null)
                    fieldContexts = new List<FieldContext>();
                return fieldContexts;
            }
        }
    }

    public class SummaryFieldContext : FieldContext
    {
        private List<SummaryRowContext> rowContexts;
        public List<SummaryRowContext> RowContexts
        {
            get
            {
                if (rowContexts == null)
                    rowContexts = new List<SummaryRowContext>();
                return rowContexts;
            }
        }

        public SummaryAffectedRow AffectedRow { get; set; }
    }
}
