using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Reporting.Common.Models
{
    /// <summary>
    /// An object whose state is a dictionary of string parameters keyed by property name; the
    /// dictionary is what is stored.
    /// </summary>
    public class WithParameters : Observable
    {
        public WithParameters()
        {
            Parameters = new Dictionary<string, string>();
        }

        public WithParameters(Dictionary<string, string> parameters)
        {
            Parameters = parameters ?? new Dictionary<string, string>();
        }

        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// A plain copy with its own dictionary.
        /// </summary>
        public WithParameters Clone()
        {
            return new WithParameters(new Dictionary<string, string>(Parameters));
        }

        protected string GetParam<T>(Expression<Func<T>> property)
        {
            string value;
            return Parameters.TryGetValue(PropertyHelper.GetPropertyName(property), out value) ? value : null;
        }

        protected void SetParam<T>(Expression<Func<T>> property, string value)
        {
            Parameters[PropertyHelper.GetPropertyName(property)] = value;
        }

        public string GetParam(string name)
        {
            string value;
            return Parameters.TryGetValue(name, out value) ? value : null;
        }

        public void SetParam(string name, string value)
        {
            Parameters[name] = value;
        }

        protected void SetObservableParam<T>(Expression<Func<T>> property, string value)
        {
            if (string.Equals(GetParam(property), value))
            {
                return;
            }

            SetParam(property, value);
            OnPropertyChanged(PropertyHelper.GetPropertyName(property));
        }

        protected bool GetBoolParam<T>(Expression<Func<T>> property)
        {
            bool value;
            return bool.TryParse(GetParam(property), out value) && value;
        }

        protected int GetIntParam<T>(Expression<Func<T>> property)
        {
            int value;
            return int.TryParse(GetParam(property), out value) ? value : 0;
        }
    }
}
