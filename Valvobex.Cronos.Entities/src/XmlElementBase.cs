using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace Valvobex.Cronos.Entities.XmlUtils
{
    /// <summary>
    /// An XML element whose settings are kept as attributes. A missing attribute reads as the
    /// default given by the caller.
    /// </summary>
    public abstract class XmlElementBase
    {
        private XElement xmlData;

        protected XmlElementBase(XName name, XElement xml)
        {
            xmlData = xml ?? new XElement(name);
        }

        public virtual XElement XMLData
        {
            get { return xmlData; }
            set { xmlData = value; }
        }

        protected string Get(string name, string defaultValue = null)
        {
            XAttribute attribute = xmlData.Attribute(name);
            return attribute == null ? defaultValue : attribute.Value;
        }

        protected void Set(string name, object value)
        {
            xmlData.SetAttributeValue(name, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        protected bool GetBool(string name, bool defaultValue = false)
        {
            string value = Get(name);
            return value == null ? defaultValue : XmlConvert.ToBoolean(value.ToLowerInvariant());
        }

        protected long GetLong(string name, long defaultValue = 0)
        {
            string value = Get(name);
            return value == null ? defaultValue : long.Parse(value, CultureInfo.InvariantCulture);
        }

        protected void SetBool(string name, bool value)
        {
            Set(name, value ? "true" : "false");
        }
    }

    /// <summary>
    /// A list of selectable values: child elements, one of them chosen by index in the
    /// SelectedValue attribute of the list.
    /// </summary>
    public abstract class XmlSelectionBase : XmlElementBase
    {
        protected XmlSelectionBase(XName name) : base(name, null)
        {
        }

        protected void AddItem(XElement item)
        {
            XMLData.Add(item);
        }

        protected void Select(int index)
        {
            XMLData.SetAttributeValue(XmlNames.SelectedValueAttributeXName, index);
        }
    }
}
