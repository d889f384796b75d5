using Valvobex.Atlas.Image;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// Encapsulates image information panel logic.
    ///
    /// New info section view models must register themselves with this factory.
    /// </summary>
    public static class InfoSectionFactory
    {
        static InfoSectionFactory()
        {
            // The collections must exist before CreateSupportingTypes runs, because registration
            // writes into them.
            SupportingViewModelTypes = new Dictionary<Type, List<Type>>();
            ExternalViewTypes = new List<Type>();
            CreateSupportingTypes();
        }
        
        /// <summary>
        /// Registers a view model type with the factory.
        /// </summary>
        /// <param name="infoSectionViewModelType">The type of the view model to register.</param>
        public static void RegisterViewModelType(Type infoSectionViewModelType)
        {
            var imageTypes = new List<Type>();
            // Inherited ValidFor attributes count as well. A type with no ValidFor attribute is
            // still registered, with an empty list.
            var validFors = infoSectionViewModelType.GetCustomAttributes(typeof (ValidForAttribute), true);
            foreach (var validFor in validFors)
            {
                var attributeType = validFor.GetType();
                var imageType = GetImageTypeForValidAttribute(attributeType);
                // An attribute type not listed in GetImageTypeForValidAttribute adds a null entry
                // to the list.
                imageTypes.Add(imageType);
            }
            // Registering the same type again replaces its list instead of adding to it.
            SupportingViewModelTypes[infoSectionViewModelType] = imageTypes;
        }

        /// <summary>
        /// Registers a view type with the factory.
        /// </summary>
        /// <param name="infoSectionViewType">The type of the view to register.</param>
        public static void RegisterViewType(Type infoSectionViewType)
        {
            // Duplicate view types are ignored, so registering the same view twice is harmless.
            if (!ExternalViewTypes.Contains(infoSectionViewType))
                ExternalViewTypes.Add(infoSectionViewType);
        }

        static void CreateSupportingTypes()
        {
            var baseType = typeof (InfoSectionViewModel);
            // Only public subclasses of InfoSectionViewModel in this same assembly are found, and
            // only those the panel can create with itself as the one argument. Sections in other
            // assemblies must call RegisterViewModelType themselves; the editor's colorization
            // section, built into this assembly, is added by its editor.
            var list = baseType.Assembly.GetExportedTypes().Where(x => x.IsSubclassOf(baseType)
                && x.GetConstructor(new[] { typeof(ImageInfoPanelViewModel) }) != null).ToList();
            foreach (var item in list)
            {
                RegisterViewModelType(item);
            }
        }

        private static Type GetImageTypeForValidAttribute(Type validForAttributeType)
        {
            // The match is on the exact type, so a subclass of one of these attributes maps to
            // null.
            if (validForAttributeType == typeof (ValidForImageBaseAttribute))
                return typeof (ImageBase);
            if (validForAttributeType == typeof (ValidForThermalImageAttribute))
                return typeof (ThermalImage);
            if (validForAttributeType == typeof (ValidForThermalImageFileAttribute))
                return typeof (ThermalImageFile);
            if (validForAttributeType == typeof (ValidForVisualImageAttribute))
                return typeof (VisualImage);
            if (validForAttributeType == typeof (ValidForVisualImageFileAttribute))
                return typeof (VisualImageFile);
            return null;
        }

        internal static Dictionary<Type, List<Type>> SupportingViewModelTypes;
        internal static List<Type> ExternalViewTypes;
    }
}
