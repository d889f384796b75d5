/*
 * A dialog view model that edits one ProfileChartSettings object: it creates default settings on
 * first read, lists three scale choices and exposes two flags that say which scale editors apply.
 * Both the ChartSettings and SelectedScaleOption setters go through UpdateProfileScale, which sets
 * the flags and writes the chosen scale back into ChartSettings. Three commands add a line with a
 * random predefined color, remove a line, or clear every cached field so that the getters rebuild
 * the defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Reporting.Common.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Commands;

namespace Valvobex.Template.Editor.ViewModels
{
    public class ProfileSettingsViewModel : BaseDialogViewModel
    {
        #region Variables

        private ProfileChartSettings chartSettings;
        private List<ScaleOption> scaleOptions;

        private ScaleOption selectedScaleOption;
        private bool isAutoScaleUsed;
        private bool isFixedScaleUsed;

        private ICommand addLineSettingCommand;
        private ICommand removeLineSettingCommand;
        private ICommand resetToDefaultCommand;
        #endregion

        #region Properties
        /// <summary>
        /// The profile chart settings.
        /// </summary>
        public ProfileChartSettings ChartSettings
        {
            get 
            {
                // Any read while the field is null, including the first read after ResetToDefault,
                // creates and keeps a fresh default instance.
                return chartSettings ?? (chartSettings = ProfileChartSettings.CreateDefault());
            }
            set
            {
                if (chartSettings != value)
                {
                    // This reads the field rather than the property, so a missing old object
                    // counts as IRScale instead of creating defaults.
                    ProfileScaleOptions oldScale = chartSettings?.Scale ?? ProfileScaleOptions.IRScale;
                    chartSettings = value;

                    ProfileScaleOptions currentScale = chartSettings?.Scale ?? ProfileScaleOptions.IRScale;
                    // Only a real change to Auto or Fixed refreshes the flags; for example,
                    // IRScale to Fixed sets IsFixedScaleUsed, while Fixed to IRScale leaves both
                    // flags as they were.
                    if (currentScale != ProfileScaleOptions.IRScale && oldScale != currentScale)
                    {
                        UpdateProfileScale(oldScale, currentScale);
                    }

                    OnPropertyChanged(() => ChartSettings);
                }
            }
        }

        /// <summary>
        /// The Scale options.
        /// </summary>
        public List<ScaleOption> ScaleOptions
        {
            get
            {
                if (scaleOptions == null)
                {
                    // The list is built once, with titles localized at that moment, and rebuilt
                    // only after ResetToDefault sets the field back to null.
                    scaleOptions = new List<ScaleOption>
                    {
                        new ScaleOption()
                        {
                            Title = LocText.GetString("Profile_Scale_IRScale"),
                            Option = ProfileScaleOptions.IRScale
                        },
                        new ScaleOption()
                        {
                            Title = LocText.GetString("Profile_Scale_Auto"),
                            Option = ProfileScaleOptions.Auto
                        },
                        new ScaleOption()
                        {
                            Title = LocText.GetString("Profile_Scale_Fixed"),
                            Option = ProfileScaleOptions.Fixed
                        }
                    };
                }

                return scaleOptions;
            }
        }

        /// <summary>
        /// The selected Scale option.
        /// </summary>
        public ScaleOption SelectedScaleOption
        {
            get
            {
                if (selectedScaleOption == null)
                {
                    // The selection is derived from the current ChartSettings.Scale, which may
                    // create the default settings; it stays null if no listed option matches.
                    selectedScaleOption = ScaleOptions.Where(x => x.Option == ChartSettings.Scale).FirstOrDefault();
                }

                return selectedScaleOption;
            }
            set
            {
                if (selectedScaleOption != value)
                {
                    // A null old or new selection is treated as IRScale, so clearing the selection
                    // hides both scale editors.
                    ProfileScaleOptions oldScaleOption = selectedScaleOption?.Option ?? ProfileScaleOptions.IRScale;

                    selectedScaleOption = value;

                    ProfileScaleOptions currentScaleOption = selectedScaleOption?.Option ?? ProfileScaleOptions.IRScale;
                    UpdateProfileScale(oldScaleOption, currentScaleOption);

                    OnPropertyChanged(() => SelectedScaleOption);
                }
            }
        }

        /// <summary>
        /// At most one flag ends up true: Fixed gives (false, true), Auto gives (true, false),
        /// IRScale gives (false, false).
        /// </summary>
        private void UpdateProfileScale(ProfileScaleOptions previous, ProfileScaleOptions current)
        {
            if (current == ProfileScaleOptions.Fixed)
            {
                // ensure visibility of the fixed scale editors
                IsAutoScaleUsed = false;
                IsFixedScaleUsed = true;
            }
            else if (current == ProfileScaleOptions.Auto)
            {
                IsAutoScaleUsed = true;
                IsFixedScaleUsed = false;
            }
            else if (current == ProfileScaleOptions.IRScale)
            {
                // hide fixed and auto scale editors
                IsAutoScaleUsed = false;
                IsFixedScaleUsed = false;
            }

            // Writing the scale here keeps ChartSettings in step with the selection; if the
            // settings are still null, the getter creates defaults first.
            ChartSettings.Scale = current;
        }

        /// <summary>
        /// Indicates whether Auto Scale has been selected.
        /// </summary>
        public bool IsAutoScaleUsed
        {
            get
            {
                return isAutoScaleUsed;
            }
            // Only UpdateProfileScale sets this flag, and it raises a notification only when the
            // value actually changes.
            private set
            {
                if (isAutoScaleUsed != value)
                {
                    isAutoScaleUsed = value;
                    OnPropertyChanged(() => IsAutoScaleUsed);
                }
            }
        }

        /// <summary>
        /// Indicates whether Fixed Scale has been selected.
        /// </summary>
        public bool IsFixedScaleUsed
        {
            get
            {
                return isFixedScaleUsed;
            }
            private set
            {
                if (isFixedScaleUsed != value)
                {
                    isFixedScaleUsed = value;
                    OnPropertyChanged(() => IsFixedScaleUsed);
                }
            }
        }
        #endregion

        #region Line Settings
        /// <summary>
        /// Picks a random predefined color and draws again while an existing line already uses it;
        /// once there are at least as many lines as palette entries, the loop stops after one draw,
        /// which allows a duplicate.
        /// </summary>
        private void AddLineSetting()
        {
            int intColor = 0;
            Random rng = new Random(DateTime.Now.Millisecond);
            string[] colors = ColorPicker.GetPredefinedColors();
            do
            {
                int randColor = rng.Next(colors.Length);
                string strColor = colors[randColor];
                // Each pair of hex digits becomes one byte, and the first three bytes are used as
                // red, green and blue with full alpha; for example, "FF8000" gives 255, 128 and 0.
                byte[] minColor = HexToBytes(strColor);
                Color mincolor = Color.FromArgb(minColor[0], minColor[1], minColor[2]);
                // The packed ARGB integer is the form stored in ProfileLineSettings.Color and
                // compared against existing lines.
                intColor = mincolor.ToArgb();

            } while (ChartSettings.Lines.Count < colors.Length && ChartSettings.Lines.Any(x => x.Color == intColor));

            ChartSettings.Lines.Add(new ProfileLineSettings() { Color = intColor });
        }

        public ICommand AddLineSettingCommand
        {
            get
            {
                return addLineSettingCommand ?? (addLineSettingCommand = new DelegateCommand(AddLineSetting));
            }
        }

        /// <summary>
        /// Expects only hex digit pairs; an odd length makes the last Substring run past the end
        /// and throw, and a non-hex digit throws a FormatException.
        /// </summary>
        private static byte[] HexToBytes(string hex)
        {
            int length = hex.Length;
            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }

        public ICommand RemoveLineSettingCommand
        {
            get
            {
                // The command can execute only with a non-null line passed as its parameter.
                return removeLineSettingCommand ?? (removeLineSettingCommand = new DelegateCommand<ProfileLineSettings>(RemoveLineSetting, x => x != null));
            }
        }

        private void RemoveLineSetting(ProfileLineSettings lineSettings)
        {
            var lines = ChartSettings.Lines;
            // A line that is not in the collection is ignored, so a stale or repeated command does
            // nothing.
            if (lines.Contains(lineSettings))
            {
                lines.Remove(lineSettings);
            }
        }

        public ICommand ResetToDefaultCommand
        {
            get
            {
                return resetToDefaultCommand ?? (resetToDefaultCommand = new DelegateCommand(ResetToDefault));
            }
        }

        private void ResetToDefault()
        {
            // Clearing the fields lets each lazy getter rebuild its value: default settings,
            // freshly localized options, and a selection matched to the default scale.
            chartSettings = null;
            scaleOptions = null;
            selectedScaleOption = null;

            OnPropertyChanged(() => ChartSettings);
            OnPropertyChanged(() => ScaleOptions);
            OnPropertyChanged(() => SelectedScaleOption);
            // This reads ChartSettings, creating the defaults if no listener has done so yet, and
            // sets the flags to match the default scale; the first argument has no effect on the
            // result.
            UpdateProfileScale(ProfileScaleOptions.IRScale, ChartSettings.Scale);
        }


        #endregion
    }
}
