using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Valvobex.Atlas.Wpf.Common.Mvvm
{
    /// <summary>
    ///     Base of view models: raises <see cref="PropertyChanged" /> by name or by a property expression.
    /// </summary>
    public class Observable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> expression)
        {
            OnPropertyChanged(PropertyHelper.GetPropertyName(expression));
        }
    }
}
