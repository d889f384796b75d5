/*
 * Carries the info item whose update a delta source passes on.
 */
using System;

// ReSharper disable once CheckNamespace
namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    public class DeltaSourceUpdatingEventArgs : EventArgs
    {
        public MeasurementInfoItemViewModel Source { get; set; }
    }
}
