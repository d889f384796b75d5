/*
 * Pairs a content field with title and value strings. These auto-properties raise no change
 * notifications despite the Observable base.
 */
using System.Linq.Expressions;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    public class ContentTablePreviewEntry : Observable
    {
        #region Field

        public ContentField Field { get; set; }

        #endregion

        #region Title

        public string Title { get; set; }

        #endregion

        #region Value

        public string Value { get; set; }

        #endregion

    }
}
