using System.Xml.Linq;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Helpers for the image settings XML.
    /// </summary>
    internal static class XmlHelper
    {
        /// <summary>
        /// Returns the first child of that name, adding a new one when there is none.
        /// </summary>
        internal static XElement GetElement(this XElement parent, XName name)
        {
            XElement element = parent.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                parent.Add(element);
            }
            return element;
        }

        /// <summary>
        /// Always adds a new child of that name.
        /// </summary>
        internal static XElement AddElement(XElement parent, XName name)
        {
            XElement element = new XElement(name);
            parent.Add(element);
            return element;
        }
    }
}
