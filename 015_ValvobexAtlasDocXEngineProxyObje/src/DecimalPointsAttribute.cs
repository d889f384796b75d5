/*
 * Defines an attribute that can be applied only to properties and takes an integer decimal-point
 * count.
 */
using System;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DecimalPointsAttribute : Attribute
    {
        public DecimalPointsAttribute(int decimalPoints)
        {
        }
    }
}
