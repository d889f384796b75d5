using System;
using System.Globalization;
using System.Linq.Expressions;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// Base class to support data replacement of property in text with a instance values from a derrived class.
    /// </summary>
    public abstract class BaseProxyObject : IDisposable, IWithUnits
    {
        /// <summary>
        /// Placeholder text for a value that cannot be resolved; internal, so only this assembly
        /// can emit it.
        /// </summary>
        internal const string NoValue = "[?]";

        /// <summary>
        /// Virtual function that allows the label given to the caching labels lookup function to be overridden in sub calsses.
        /// </summary>
        /// <param name="propertyName">The label key to look up</param>
        /// <returns>The endlabel from cache.</returns>
        public virtual string GetLabel(string propertyName)
        {
            // The key is the runtime type's full name, not the declaring type, so a subclass
            // calling this gets its own prefix, e.g.
            // "Valvobex.Atlas.DocXEngine.ProxyObjects.Ellipse.Average".
            return this.GetType() + "." + propertyName;
        }

        /// <summary>
        /// Virtual dispose method to control underlaying memory cleanup.
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// Test to derive the property name.
        /// </summary>
        /// <param name="exp">the expersiion to test for property name.</param>
        /// <returns>String property name</returns>
        internal static string GetPropertyName(Expression<Func<object>> exp)
        {
            // Accepts both () => obj.Prop and a boxed value-type property, which the compiler
            // wraps in a Convert UnaryExpression.
            var memberExpression = (exp.Body as MemberExpression);
            if (memberExpression == null)
            {
                // The cast throws InvalidCastException when the body is neither a member access
                // nor a unary node, such as a method call.
                var unaryExpression = (UnaryExpression)exp.Body;
                memberExpression = (unaryExpression.Operand as MemberExpression);
            }

            // Returns only the member name, without the declaring type or any path of nested
            // members.
            return memberExpression.Member.Name;
        }

        /// <summary>
        /// The locale aware decimal seperator
        /// </summary>
        public string NumberDecimalSeparator
        {
            // Read on every call, so it follows the culture of the calling thread at that moment
            // rather than being cached.
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        /// <summary>
        /// The label for the temperature measurement units.
        /// </summary>
        public virtual string TemperatureUnit
        {
            get { return "°C"; }
            // The base setters discard the value so subclasses can choose which units are stored;
            // the base always reports Celsius and meters.
            set { }
        }

        /// <summary>
        /// The Atlas Imaging Temperature unit enumeration.
        /// </summary>
        public virtual TemperatureUnit TemperatureUnitEnum
        {
            get { return Image.TemperatureUnit.Celsius; }
            set { }
        }

        /// <summary>
        /// The label for the distance mesurement units.
        /// </summary>
        public virtual string DistanceUnit
        {
            get { return "m"; }
            set { }
        }

        /// <summary>
        /// The Atlas Imaging Distance unit enumeration.
        /// </summary>
        public virtual DistanceUnit DistanceUnitEnum
        {
            get { return Image.DistanceUnit.Meter; }
            set { }
        }

        /// <summary>
        /// Input is in Kelvin. Celsius and Fahrenheit are converted; Kelvin and any other unit pass
        /// through unchanged.
        /// </summary>
        internal double KelvinToCurrentOutput(double inValue)
        {
            // Passthrough value for unkown or future types.
            var retVal = inValue;
            // Dispatches on the virtual enum, so an override such as Measurement's cached unit
            // picks the output scale.
            switch (TemperatureUnitEnum)
            {
                case Image.TemperatureUnit.Celsius:
                    retVal = Utils.TemperatureConverter.KelvinToCelsius(inValue);
                    break;
                case Image.TemperatureUnit.Fahrenheit:
                    retVal = Utils.TemperatureConverter.KelvinToFahrenheit(inValue);
                    break;
                
            }

            return retVal;
        }
    }
}
