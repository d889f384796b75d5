/*
 * Attaches an IFD value to a field, readable later through the public readonly IFD field.
 */
using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Exif
{
    [AttributeUsage(System.AttributeTargets.Field)]
    class IFDAttribute : System.Attribute
    {
        public readonly IFD IFD;
        public IFDAttribute(IFD ifd)
        {
            this.IFD = ifd;
        }

    }
}
