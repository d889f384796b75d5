/*
 * XAML markup extension that binds a property to a named value of the current theme. ProvideValue
 * first looks for a public property of that name on ITheme and binds to ThemeManager.CurrentTheme.
 * If there is none, it falls back to the current theme extension and binds through an indexer
 * path. Both routes share ProvideValueCore, which gets a binding from BindingCache and then
 * returns it to a Setter, applies it to a FrameworkElement, or, for other dependency objects,
 * returns the value once without binding.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace Valvobex.Atlas.Wpf.Common.MarkupExtensions
{
  [MarkupExtensionReturnType(typeof(object))]
  public class ThemeResourceExtension : MarkupExtension
  {
    private object _path;

    [ConstructorArgument("path")]
    public object Path
    {
      get { return _path; }
      set
      {
        if (value == null) throw new ArgumentNullException("value");
        _path = value;
      }
    }

    private string PathAsString { get; set; }

    public ThemeResourceExtension(object path)
    {
      if (path == null) throw new ArgumentNullException("path");
      Path = path;

      // Caches the path as a string for the reflection and indexer lookups; a non-string path
      // leaves this null.
      PathAsString = Path as string;
    }


    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
      // Design time - don't do anything
      if (target == null || target.TargetObject.GetType().Name == "SharedDp") return this;

      if (typeof(Themes.ITheme).GetProperty(PathAsString) == null)
        return ProvideValueFromThemeExtension(target, serviceProvider);

      return ProvideValueCore(target,
        serviceProvider,
        bindingSource: ThemeManager.CurrentTheme,
        bindingPath: PathAsString,
        evaluatePropertyDelegate: () => typeof(Themes.ITheme).GetProperty(PathAsString).GetValue(ThemeManager.CurrentTheme, null));
    }

    private object ProvideValueFromThemeExtension(IProvideValueTarget target, IServiceProvider serviceProvider)
    {
      var extension = ThemeManager.GetExtensionForCurrentTheme();
      if (extension == null)
        throw new NotSupportedException("No theme extension exists for current theme");
      return ProvideValueCore(target,
        serviceProvider,
        bindingSource: ThemeManager.CurrentThemeExtension,
        bindingPath: "[" + PathAsString + "]",
        evaluatePropertyDelegate: () => ThemeManager.CurrentThemeExtension[PathAsString]);
    }

    private static object ProvideValueCore(IProvideValueTarget target,
      IServiceProvider serviceProvider,
      object bindingSource,
      string bindingPath,
      Func<object> evaluatePropertyDelegate)
    {
      var binding = BindingCache.GetBindingForPath(bindingPath, bindingSource);

      // When targetting a setter specify that is should use a binding
      var setter = target.TargetObject as Setter;

      // Style setters receive the binding object itself as their value.
      if (setter != null)
        return binding;

      var targetObject = target.TargetObject as DependencyObject;
      var targetProperty = target.TargetProperty as DependencyProperty;
      if (targetObject != null && targetProperty != null)
      {
        var targetFrameworkElement = targetObject as FrameworkElement;
        if (targetFrameworkElement != null)
        {
          targetFrameworkElement.SetBinding(targetProperty, binding);
          // After attaching the binding, returns what the binding itself provides for this target.
          return binding.ProvideValue(serviceProvider);
        }

        // Targets that are not FrameworkElements get a one-off value that will not follow later
        // theme changes.
        return evaluatePropertyDelegate();
      }

      throw new Exception("Target object is not a Setter or DependencyObject");
    }
  }
}
