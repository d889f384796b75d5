/*
 * Exposes the ParametersViewModel of the panel's ThermalImageViewModel as Parameters, with default
 * order 5 and a 1.25 left column width, the same as the measurements section.
 */
using System;
using System.Windows;
using Valvobex.Atlas.Wpf.UI.Controls.InfoSections;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    [ValidForThermalImage]
    public class ParametersSectionViewModel : InfoSectionViewModel
    {
        public const Int32 ParametersSectionDefaultOrder = 5;

        public ParametersSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel)
            : base(infoPanelViewModel)
        { }

        protected override int GetDefaultOrder()
        {
            return ParametersSectionDefaultOrder;
        }

        protected override GridLength GetDefaultColumnWidth()
        {
            return InfoItemGrid.GetLength(1.25);
        }


        private ParametersViewModel parameters;
        /// <summary>
        /// Cached on first successful read. If the image view model is not a ThermalImageViewModel,
        /// this stays null and is looked up again on every read.
        /// </summary>
        public Observable Parameters
        {
            get
            {
                if (parameters == null)
                {
                    var thermalImageViewModel = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                    if (thermalImageViewModel != null)
                    {
                        parameters = thermalImageViewModel.ParametersViewModel;
                    }
                }
                return parameters;
            }
        }

        public override void Release()
        {
            // Only drops the cached reference; the parameters object itself is not released here.
            parameters = null;
            base.Release();
        }
    }
}
