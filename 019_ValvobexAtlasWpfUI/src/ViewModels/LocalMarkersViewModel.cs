/*
 * Edits the hot spot, cold spot, average and size switches of a region measurement in a modal
 * dialog. ShowLocalMarkersEditDialog copies the measurement's current flags into a new view model,
 * binds it to the edit view inside a dialog owned by the main window, and on OK writes the edits
 * back and signals a geometry change if anything changed. One ShowMarkers switch stands for both
 * spot markers. IsSizeExisting and Dimension only feed the view and are not written back.
 */
using System.Windows;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Controls;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Controls;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class LocalMarkersViewModel : Observable
    {
        #region Init

        public LocalMarkersViewModel(bool isHotSpotEnabled, bool isColdSpotEnabled, bool isAverageEnabled, bool isSizeEnabled, bool isSizeExisting, bool showMarkers, Dimensions dimension)
        {
            IsHotSpotEnabled = isHotSpotEnabled;
            IsColdSpotEnabled = isColdSpotEnabled;
            IsAverageEnabled = isAverageEnabled;
            IsSizeEnabled = isSizeEnabled;
            IsSizeExisting = isSizeExisting;
            ShowMarkers = showMarkers;
            Dimension = dimension;
        }

        public bool IsHotSpotEnabled { get; set; }

        public bool IsColdSpotEnabled { get; set; }

        public bool IsAverageEnabled { get; set; }

        public bool IsSizeEnabled { get; set; }

        public bool IsSizeExisting { get; set; }

        public bool ShowMarkers { get; set; }

        public Dimensions Dimension { get; set; }

        #endregion

        #region Local Parameter Dialog Results

        /// <summary>
        /// Returns false for a null measurement and otherwise the dialog's own result; the
        /// measurement is changed only when that result is true.
        /// </summary>
        public static bool? ShowLocalMarkersEditDialog(MeasurementRoiViewModel measurement)
        {
            if (measurement == null)
            {
                return false;
            }

            var isHotSpotEnabled = measurement.HotSpot.IsEnabled;
            var isColdSpotEnabled = measurement.ColdSpot.IsEnabled;
            var isAverageEnabled = measurement.Average.IsEnabled;
            var isSizeEnabled = measurement.Size.IsEnabled;
            var isSizeExisting = measurement.IsSizeExisting;
            // The single switch for both markers starts on if either spot currently shows its
            // marker.
            var showMarkers = measurement.HotSpot.ShowMarker || measurement.ColdSpot.ShowMarker;
            var dimension = measurement.Size.Dimension;

            var localMarkers = new LocalMarkersViewModel(isHotSpotEnabled, isColdSpotEnabled, isAverageEnabled, isSizeEnabled, isSizeExisting, showMarkers, dimension);

            var localMarkersEditControl = new LocalMarkersEditView { DataContext = localMarkers };

            var localMarkersDlg = new AtlasDialog(Application.Current.MainWindow)
                {
                    Title = measurement.Name,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    MinWidth = 0,
                    Width = 240,
                    OkText = LocText.GetString("Common_OK"),
                    CancelText = LocText.GetString("Common_Cancel"),
                    DialogContent = localMarkersEditControl
                };

            var retVal = localMarkersDlg.ShowDialog();

            if (retVal == true)
            {
                var retValue = false;

                if (localMarkers.IsHotSpotEnabled != measurement.HotSpot.IsEnabled)
                {
                    measurement.HotSpot.IsEnabled = localMarkers.IsHotSpotEnabled;
                    retValue = true;
                }

                if (localMarkers.IsColdSpotEnabled != measurement.ColdSpot.IsEnabled)
                {
                    measurement.ColdSpot.IsEnabled = localMarkers.IsColdSpotEnabled;
                    retValue = true;
                }

                if (localMarkers.IsAverageEnabled != measurement.Average.IsEnabled)
                {
                    measurement.Average.IsEnabled = localMarkers.IsAverageEnabled;
                    retValue = true;
                }

                if (localMarkers.IsSizeEnabled != measurement.Size.IsEnabled)
                {
                    measurement.Size.IsEnabled = localMarkers.IsSizeEnabled;
                    retValue = true;
                }

                // The enabled flags are written first because this step reads them. Once anything
                // has changed, both marker steps run, and each marker becomes ShowMarkers AND that
                // spot's enabled flag; e.g. ShowMarkers on with the hot spot just disabled sets
                // the hot spot marker off.
                if (localMarkers.ShowMarkers != measurement.HotSpot.ShowMarker || retValue)
                {
                    measurement.HotSpot.ShowMarker = localMarkers.ShowMarkers && measurement.HotSpot.IsEnabled;
                    retValue = true;
                }

                // After the hot spot step has run, retValue is true, so this step also runs and
                // both markers end up set by the same rule.
                if (localMarkers.ShowMarkers != measurement.ColdSpot.ShowMarker || retValue)
                {
                    measurement.ColdSpot.ShowMarker = localMarkers.ShowMarkers && measurement.ColdSpot.IsEnabled;
                    retValue = true;
                }

                // A single InvokeGeometryChanged call covers all changes; nothing is raised when
                // the user confirms without changing anything.
                if (retValue)
                {
                    measurement.InvokeGeometryChanged();
                }
            }

            return retVal;            
        }

        #endregion 
    }
}
