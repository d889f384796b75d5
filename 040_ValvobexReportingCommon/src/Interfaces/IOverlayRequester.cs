/*
 * Contract for an object that takes a settable overlay provider from outside.
 */
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Reporting.Common.Interfaces
{
    public interface IOverlayRequester
    {
        IOverlayProvider OverlayProvider { get; set; }
    }
}
