/*
 * Turns Word exceptions into user feedback based on their HResult and returns the same exception
 * so the caller can rethrow or inspect it.
 */
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.UI.Views;
using System;

namespace Valvobex.Template.Editor.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Extension method: Checks if exception is known.
        /// </summary>
        /// <param name="x">Exception object.</param>
        /// <returns>Exception object.</returns>
        public static Exception CheckIfKnown(this Exception x)
        {
            string errorMessage = null;
            // These two HResult values produce a localized cannot-insert-at-selection notification
            // that closes after 5 seconds.
            if (x.HResult == -2146823683 || x.HResult == -2146822166)
            {
                errorMessage = LT.T("Editing_CannotInsertAtSelection");
                MsgUI.Notification(errorMessage, autoCloseSeconds: 5);
            }
            else if (!x.HResult.Equals(-2146824090))
            {
                MsgUI.Show(LT.T("Common_ErrorOccured") + x.Message);
            }
            return x;
        }
    }
}
