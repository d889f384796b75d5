/*
 * Builds content field groups, and single content fields, for report templates. The two
 * string-based CreateAll overloads each return one group. One fills it with a plain field per
 * property name, the other with a list field per entry property name, and both select the first
 * field. The Type-based CreateAll and GetIdentifiers switch on the proxy type and return null for
 * anything other than IR and Photo. Create rebuilds a field from its stored parameter dictionary.
 * It reads the value under the key that the static constructor resolves, before first use, from
 * ContentField.ContentFieldType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels.Formulas;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    public static class ContentFieldsFactory
    {
        /// <summary>
        /// Set as the Identifier of every group that CreateFormulasGroup returns.
        /// </summary>
        internal static readonly string FormulasIdentifier = "FormulasGroup";

        /// <summary>
        /// Resolves the name of the ContentFieldType member from an expression. Create uses this
        /// name as the dictionary key when deciding which field class to build.
        /// </summary>
        static ContentFieldsFactory()
        {
            contentFieldTypePropertyName = StaticReflection.GetMemberName((ContentField x) => x.ContentFieldType);
        }

        /// <summary>
        /// Adds one ContentPlainField per name, in the given order. Each field stores the proxy
        /// type's full name, so ContentPlainField can resolve the Type again later.
        /// ContentFieldType holds the class's short name, which is the value Create compares
        /// against.
        /// </summary>
        public static ContentFieldsGroup CreateAll(string groupTitle, Type proxyType, params string[] propertyNames)
        {
            string contentRepositoryFieldFqn = typeof (ContentPlainField).Name;
            ContentFieldsGroup group = new ContentFieldsGroup { Title = groupTitle, ProxyType = proxyType };
            foreach (string propertyName in propertyNames)
            {
                ContentPlainField field = new ContentPlainField { ContentFieldType = contentRepositoryFieldFqn, ProxyPropertyName = propertyName, ProxyTypeName = proxyType.FullName };
                group.Fields.Add(field);
            }

            // FirstOrDefault leaves SelectedField null when propertyNames is empty.
            group.SelectedField = group.Fields.FirstOrDefault();
            return group;
        }

        /// <summary>
        /// List-field counterpart of the overload above. Every field points at the same list
        /// property on proxyType and differs only in which entryType property it reads. For
        /// example, two entry property names give two ContentListField objects that share
        /// ProxyListPropertyName and ProxyListEntryTypeName.
        /// </summary>
        public static ContentFieldsGroup CreateAll(string groupTitle, string entryTitle, Type proxyType, string listPropertyName, Type entryType,
            string[] entryPropertyNames)
        {
            string contentRepositoryFieldFqn = typeof (ContentListField).Name;

            ContentFieldsGroup group = new ContentFieldsGroup { Title = groupTitle, ProxyType = proxyType };
            foreach (string listEntryPropertyName in entryPropertyNames)
            {
                ContentListField field = new ContentListField
                {
                    ContentFieldType = contentRepositoryFieldFqn,
                    ProxyTypeName = proxyType.FullName,
                    ProxyListPropertyName = listPropertyName,
                    ProxyListEntryPropertyName = listEntryPropertyName,
                    ProxyListEntryTypeName = entryType.FullName
                };

                group.Fields.Add(field);
            }

            group.SelectedField = group.Fields.FirstOrDefault();
            return group;
        }

        /// <summary>
        /// Returns the predefined groups from the IR or Photo provider. Any other type, including
        /// null, gives null, so callers must check the result.
        /// </summary>
        public static ContentFieldsGroup[] CreateAll(Type proxyType)
        {
            if (proxyType == typeof(IR))
            {
                return ThermalContentFieldProvider.CreateAll();
            }

            if (proxyType == typeof(Photo))
            {
                return VisualContentFieldProvider.CreateAll();
            }

            return null;
        }

        /// <summary>
        /// The formulas group is always tied to IR as its proxy type. Without storableFormulas it
        /// stays empty with no selection. Otherwise the stored formulas fill Fields first, and only
        /// then is the selection looked up among those fields, so the two calls must keep this
        /// order.
        /// </summary>
        public static ContentFieldsGroup CreateFormulasGroup(StorableFormulas storableFormulas = null)
        {
            ContentFieldsGroup group = new ContentFieldsGroup { Title = LT.T("Formulas_GroupTitle"), ProxyType = typeof(IR), Identifier = FormulasIdentifier };
            if (storableFormulas != null)
            {
                storableFormulas.CreateFormulas(group.Fields);
                group.SelectedField = storableFormulas.FindSelected(group.Fields);
            }

            return group;
        }

        /// <summary>
        /// Builds the new field from parameters.Clone() rather than from the source object.
        /// </summary>
        public static ContentField Clone(WithParameters parameters)
        {
            WithParameters clone = parameters.Clone();
            return Create(clone);
        }

        private static readonly string contentFieldTypePropertyName;

        /// <summary>
        /// Chooses the class by comparing the stored type value with each class's short type name,
        /// as written by the CreateAll overloads. For example, the value ContentListField yields a
        /// ContentListField built over this same dictionary. A null or empty dictionary, a missing
        /// type entry or an unknown name all return null.
        /// </summary>
        public static ContentField Create(Dictionary<string, string> parameters)
        {
            if (parameters != null && parameters.Count > 0)
            {
                string contentFieldType = null;
                if (parameters.TryGetValue(contentFieldTypePropertyName, out contentFieldType))
                {
                    if (contentFieldType == typeof(ContentPlainField).Name)
                    {
                        return new ContentPlainField(parameters);
                    }

                    if (contentFieldType == typeof(ContentListField).Name)
                    {
                        return new ContentListField(parameters);
                    }

                    if (contentFieldType == typeof(ContentFormulaField).Name)
                    {
                        return new ContentFormulaField(parameters);
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Passes the Parameters of a clone, not those of the argument, to the dictionary overload,
        /// so the null results are the same.
        /// </summary>
        public static ContentField Create(WithParameters parameters)
        {
            return Create(parameters.Clone().Parameters);
        }
        /// <summary>
        /// Predefined section identifiers per proxy type. IR gets eleven, Photo gets three that
        /// also appear in the IR list, and any other type gets null.
        /// </summary>
        public static string[] GetIdentifiers(Type proxyType)
        {
            if (proxyType == typeof(IR))
            {
                return new[] { "Predefined_FileInfo", "Predefined_Parameters", "Predefined_Geolocation", "Predefined_TextAnnotations", "Predefined_Notes", "Predefined_Meterlinks", "Predefined_Spotmeters", "Predefined_Lines", "Predefined_Areas", "Predefined_Ellipses", "Predefined_Deltas" };
            }

            if (proxyType == typeof(Photo))
            {
                return new[] { "Predefined_FileInfo", "Predefined_Geolocation", "Predefined_Notes" };
            }

            return null;
        }
    }
}
