using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.Common.Extensions
{
    public static class DelegateCommandExtensions
    {
        /// <summary>
        ///     Raises the command's CanExecuteChanged whenever <paramref name="source" /> reports a change of the
        ///     property named in <paramref name="property" />, and returns the command for chaining.
        /// </summary>
        public static TCommand ListenOn<TCommand, TSource>(this TCommand command, TSource source, Expression<Func<TSource, object>> property)
            where TCommand : DelegateCommandBase
            where TSource : INotifyPropertyChanged
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // The name comes from the member access in the body, whether or not it is made on the parameter.
            var propertyName = PropertyHelper.GetMemberName(property.Body);
            source.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == propertyName)
                {
                    command.RaiseCanExecuteChanged();
                }
            };

            return command;
        }
    }
}
