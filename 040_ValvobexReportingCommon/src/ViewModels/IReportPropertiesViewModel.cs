/*
 * View model contract listing report user properties, with a settable currently selected property.
 */
using System.Collections.Generic;
using Valvobex.Atlas.DocXEngine;

namespace Valvobex.Reporting.Common.ViewModels
{
    public interface IReportPropertiesViewModel
    {
        IList<UserProperty> ReportProperties { get; }
        UserProperty Selected { get; set; }
    }
}
