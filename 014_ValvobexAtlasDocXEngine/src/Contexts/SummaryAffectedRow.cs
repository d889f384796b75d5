/*
 * Describes one summary row change: its row order, update action and affected image id.
 */
using System;

namespace Valvobex.Atlas.DocXEngine.Contexts
{
    public class SummaryAffectedRow
    {
        public int RowOrder { get; set; }
        public UpdateActions Action { get; set; }
        public string AffectedImageId { get; set; }
    }
}
