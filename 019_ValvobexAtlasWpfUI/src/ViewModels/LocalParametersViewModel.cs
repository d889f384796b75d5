/*
 * Edits a measurement's local emissivity, reflected temperature and distance in a modal dialog.
 * ShowLocalParametersEditDialog unpacks the measurement and global values from its context, builds
 * a view model holding fresh parameter objects filled with the measurement's values, and shows it
 * in a dialog owned by the main window. Turning custom parameters off resets the three fields to
 * the global values. On OK the flag is copied back, the three values are copied only when custom
 * parameters stay on, and the callback runs; the measurement's edit mode is set for the duration
 * of the dialog.
 */
using Valvobex.Atlas.Wpf.UI.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Controls;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using System;
using System.Windows;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class LocalParametersViewModel : Observable
    {
        #region Fields

        private bool _useCustomObjectParameters;
        private Parameter _currentEmissivity;
        private Parameter _currentReflectedTemperature;
        private Parameter _currentDistance;

        #endregion

        #region Init

        /// <summary>
        /// Fresh parameter objects are created here; the measurement's own parameters are written
        /// only in ShowLocalParametersEditDialog after OK.
        /// </summary>
        public LocalParametersViewModel(MeasurementViewModel measurementViewModel, ParameterValueSet globalValues)
        {
            // init locals
            CurrentEmissivity = new EmissivityParameter();
            CurrentReflectedTemperature = new ReflectedTemperatureParameter();
            CurrentDistance = new DistanceParameter();

            // set the current local values
            CurrentEmissivity.Value = measurementViewModel.Emissivity.Value;
            CurrentReflectedTemperature.Value = measurementViewModel.ReflectedTemperature.Value;
            CurrentDistance.Value = measurementViewModel.Distance.Value;

            // Assigned through the field, so construction raises no change notification and cannot
            // trigger Reset.
            _useCustomObjectParameters = measurementViewModel.UseCustomObjectParameters;

            GlobalValues = globalValues;
        }

        public bool UseCustomObjectParameters
        {
            get { return this._useCustomObjectParameters; }
            set
            {
                // Only turning the flag off resets the values; turning it on keeps whatever values
                // the fields already hold.
                if (_useCustomObjectParameters != value)
                {
                    this._useCustomObjectParameters = value;
                    if (!value)
                    {
                        Reset();
                    }
                    OnPropertyChanged("UseCustomObjectParameters");
                }
            }
        }

        /// <summary>
        /// Each parameter setter raises a notification only when a different object is assigned.
        /// </summary>
        public Parameter CurrentEmissivity
        {
            get { return this._currentEmissivity; }
            set
            {
                if (_currentEmissivity != value)
                {
                    this._currentEmissivity = value;
                    OnPropertyChanged("CurrentEmissivity");
                }
            }
        }

        public Parameter CurrentReflectedTemperature
        {
            get { return this._currentReflectedTemperature; }
            set
            {
                if (_currentReflectedTemperature != value)
                {
                    this._currentReflectedTemperature = value;
                    OnPropertyChanged("CurrentReflectedTemperature");
                }
            }
        }

        public Parameter CurrentDistance
        {
            get { return this._currentDistance; }
            set
            {
                if (_currentDistance != value)
                {
                    this._currentDistance = value;
                    OnPropertyChanged("CurrentDistance");
                }
            }
        }

        private ParameterValueSet GlobalValues { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Requires GlobalValues, which the constructor assigns; each field gets the global value
        /// of its matching type.
        /// </summary>
        public void Reset()
        {
            CurrentEmissivity.Value = GlobalValues.GetLocalParameterValueFromType(ParameterValueType.Emissivity);
            CurrentReflectedTemperature.Value = GlobalValues.GetLocalParameterValueFromType(ParameterValueType.ReflectedTemperature);
            CurrentDistance.Value = GlobalValues.GetLocalParameterValueFromType(ParameterValueType.Distance);
        }

        #endregion

        #region Local Parameter Dialog Results

        public static void ShowLocalParametersEditDialog(object context, Action doAfter)
        {
            // Any other context, including null, returns without opening a dialog or touching edit
            // mode.
            var contextTuple = context as Tuple<MeasurementViewModel, ParameterValueSet>;
            if (contextTuple == null)
            {
                return;
            }

            var measurementViewModel = contextTuple.Item1;
            var globalValues = contextTuple.Item2;

            //Freeze main panel use while dialog is open.
            measurementViewModel.IsInEditMode = true;

            // A new ParameterValueSet is built from the three global values read now; Reset inside
            // the dialog draws from this set rather than from the caller's set.
            var localParams = new LocalParametersViewModel(measurementViewModel, new ParameterValueSet(globalValues.GetLocalParameterValueFromType(ParameterValueType.Emissivity), globalValues.GetLocalParameterValueFromType(ParameterValueType.ReflectedTemperature), globalValues.GetLocalParameterValueFromType(ParameterValueType.Distance)));

            var localParamsEditControl = new LocalParametersEditView { DataContext = localParams };

            var localParametersDlg = new AtlasDialog(Application.Current.MainWindow)
                {
                    Title = LocText.GetString("Editing_LocalParameters") + " " + measurementViewModel.Name,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    MinWidth = 0,
                    Width = 286,
                    OkText = LocText.GetString("Common_OK"),
                    CancelText = LocText.GetString("Common_Cancel"),
                    ThirdText = LocText.GetString("BUTTON_RESET"),
                    DialogContent = localParamsEditControl
                };

            // Cancelling or closing the dialog skips all write-back and the doAfter callback.
            if (localParametersDlg.ShowDialog() == true)
            {
                measurementViewModel.UseCustomObjectParameters = localParams.UseCustomObjectParameters;

                // With custom parameters off, the measurement keeps its stored values and only the
                // flag changes.
                if (measurementViewModel.UseCustomObjectParameters)
                {
                    measurementViewModel.Emissivity.Value = localParams.CurrentEmissivity.Value;
                    measurementViewModel.ReflectedTemperature.Value = localParams.CurrentReflectedTemperature.Value;
                    measurementViewModel.Distance.Value = localParams.CurrentDistance.Value;
                }

                if (doAfter != null)
                {
                    doAfter();
                }
            }
            // Edit mode is cleared whatever the dialog result, provided no exception escaped
            // above.
            measurementViewModel.IsInEditMode = false;
        }

        #endregion
    }
}
