/*
 * Content field bound to a single property of a proxy object. Its type and property names are kept
 * as string parameters in the base class. The Type, PropertyInfo and LabelAttribute are resolved
 * from those names on first use and cached. GetValue reads the property and formats it through
 * FieldExpressionLevel, and GetExpression gives the bare property name as the engine path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Valvobex.Atlas.DocXEngine.Contexts;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Reporting.Common.Extensions;
using Newtonsoft.Json;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    public class ContentPlainField : ContentField
    {
        public ContentPlainField()
        {
        }

        public ContentPlainField(Dictionary<string, string> parameters) : base(parameters)
        {
        }

        #region ProxyTypeName

        [JsonIgnore]
        public string ProxyTypeName
        {
            get
            {
                return GetParam(() => ProxyTypeName);
            }

            set
            {
                SetParam(() => ProxyTypeName, value);
            }
        }

        #endregion

        #region ProxyPropertyName

        [JsonIgnore]
        public string ProxyPropertyName
        {
            get
            {
                return GetParam(() => ProxyPropertyName);
            }

            set
            {
                SetParam(() => ProxyPropertyName, value);
            }
        }

        #endregion

        #region Title

        [JsonIgnore]
        public override string Title
        {
            get
            {
                // When no title is stored, the property's SingularLabel is used and saved. The
                // first read can therefore change the stored parameters.
                string result = GetParam(() => Title);

                if (string.IsNullOrWhiteSpace(result) && LabelAttribute != null)
                {
                    result = LabelAttribute.SingularLabel;
                    SetObservableParam(() => Title, result);
                }

                return result;
            }

            set
            {
                SetObservableParam(() => Title, value);
            }
        }

        #endregion

        /// <summary>
        /// Reads the property from proxy and formats it with the property's attributes. A null
        /// proxy or an empty formatted result falls back to base.GetValue. For a non-null proxy,
        /// ProxyPropertyInfo must resolve.
        /// </summary>
        public override string GetValue(object proxy = null)
        {
            if (proxy == null)
            {
                return base.GetValue(proxy);
            }

            object value = ProxyPropertyInfo.GetValue(proxy);
            string stringValue = FieldExpressionLevel.ObtainValue(value, proxy, ProxyPropertyInfo.GetCustomAttributes().Cast<object>().ToArray(), false);

            if (string.IsNullOrEmpty(stringValue))
            {
                return base.GetValue(proxy);
            }

            return stringValue;
        }

        public override string GetExpression()
        {
            return ProxyPropertyName;
        }

        #region ProxyPropertyInfo

        private PropertyInfo propertyInfo;

        [JsonIgnore]
        public PropertyInfo ProxyPropertyInfo
        {
            get
            {
                // Resolved once ProxyType is known. The cache is never cleared, so both names must
                // be set before the first read.
                if (propertyInfo == null && ProxyType != null)
                {
                    propertyInfo = ProxyType.GetProperty(ProxyPropertyName);
                }

                return propertyInfo;
            }
        }

        #endregion

        #region ProxyType

        private Type proxyType;

        [JsonIgnore]
        public Type ProxyType
        {
            get
            {
                if (proxyType == null)
                {
                    // Looked up by full name in the assembly that defines IR, so ProxyTypeName
                    // must name a type there. Only a found type is cached.
                    proxyType = typeof(IR).Assembly.GetType(ProxyTypeName);
                }

                return proxyType;
            }
        }

        #endregion

        #region LabelAttribute

        LabelAttribute labelAttribute;

        [JsonIgnore]
        public LabelAttribute LabelAttribute
        {
            get
            {
                if (labelAttribute == null)
                {
                    // Takes the first LabelAttribute on the property, inherited ones included.
                    // When it is null, the Title getter has no fallback label.
                    labelAttribute = (LabelAttribute)ProxyPropertyInfo.GetCustomAttributes(true).Where(x => x is LabelAttribute).FirstOrDefault();
                }

                return labelAttribute;
            }
        }

        #endregion
    }
}
