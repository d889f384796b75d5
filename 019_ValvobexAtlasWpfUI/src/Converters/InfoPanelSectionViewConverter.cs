/*
 * Creates the view control for an info-section view model by naming convention and returns it with
 * the view model as its DataContext. Candidate names are the view model's type name with
 * "ViewModel" removed, plus "Control" or "View". They are matched against the exported
 * InfoSectionControl subclasses, which are cached once in a static list, and then against
 * InfoSectionFactory.ExternalViewTypes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Valvobex.Atlas.Wpf.UI.Controls.InfoSections;
using Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class InfoPanelSectionViewConverter : IValueConverter
    {
        private static string viewModelSuffix = "ViewModel";
        private static string[] viewSuffixes = new[] { "Control", "View" };

        /// <summary>
        /// Shared by all converter instances and filled lazily on the first conversion.
        /// </summary>
        private static List<Type> infoPanelControlTypes = new List<Type>();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            var infoSectionVM = value as InfoSectionViewModel;
            if (infoSectionVM == null)
                return null;
            CheckViewTypes();
            var viewCandidateNames = GetViewCandidateNames(infoSectionVM.GetType());
            // Works on a copy so that external types never enter the static cache; built-in types
            // come first and win any name clash.
            var controlTypes = infoPanelControlTypes.ToList();
            if (InfoSectionFactory.ExternalViewTypes.Count > 0)
                controlTypes.AddRange(InfoSectionFactory.ExternalViewTypes);
            // Only the simple type name is compared, so the first listed type with a matching name
            // is used whatever its namespace.
            var controlType = controlTypes.Where(type => viewCandidateNames.Contains(type.Name)).FirstOrDefault();
            if (controlType == null)
                return null;
            // The control type needs a public parameterless constructor, or CreateInstance throws.
            var control = (FrameworkElement) Activator.CreateInstance(controlType);
            control.DataContext = infoSectionVM;
            control.Unloaded += OnViewUnloaded;
            return control;
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            var control = sender as FrameworkElement;
            if (control == null)
                return;
            // The handler removes itself so it runs once per control, and clearing the DataContext
            // detaches the control from its view model once it is unloaded.
            control.Unloaded -= OnViewUnloaded;
            control.DataContext = null;
        }

        private static void CheckViewTypes()
        {
            // The list is filled only while it is empty, so if no subclasses are found the
            // assembly is scanned again on every call.
            if (infoPanelControlTypes.Count == 0)
            {
                var infoSectionControlType = typeof(InfoSectionControl);
                infoPanelControlTypes.AddRange(
                    infoSectionControlType.Assembly.GetExportedTypes().Where(
                        type => type.IsSubclassOf(infoSectionControlType)));
            }
        }

        private static string[] GetViewCandidateNames(Type viewModelType)
        {
            // Replace removes every occurrence, not only the suffix. For example,
            // "TextInfoViewModel" becomes "TextInfo", giving the candidates "TextInfoControl" and
            // "TextInfoView".
            var baseName = viewModelType.Name.Replace(viewModelSuffix, string.Empty);
            return viewSuffixes.Select(suffix => baseName + suffix).ToArray();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
