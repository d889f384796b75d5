/*
 * Picks a mouse cursor for the active drawing tool by looking up the value's runtime type in a
 * static table. The static constructor fills that table once from .cur files embedded as manifest
 * resources in the assembly that contains ThermalImageViewModel. Null values, values of unmapped
 * types and tools whose resource is missing all convert to null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.UI.Tools;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class TypeCursorConverter : IValueConverter
    {
        internal static readonly Assembly _assembly;
        internal static readonly Dictionary<Type, Cursor> CursorTypes;

        static TypeCursorConverter()
        {
            // This must be set before InitCursors runs, because AddCursor reads it.
            _assembly = Assembly.GetAssembly(typeof(ThermalImageViewModel));
            CursorTypes = new Dictionary<Type, Cursor>();
            InitCursors();
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var typeOfValue = value.GetType();

            // GetType() gives the exact runtime class, so a subclass of a mapped tool finds no
            // entry.
            if (CursorTypes.ContainsKey(typeOfValue))
            {
                return CursorTypes[typeOfValue];
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static void InitCursors()
        {
            AddCursor(typeof (SpotTool), "Spot");
            AddCursor(typeof (EllipseTool), "Ellipse");
            AddCursor(typeof (LineTool), "Line");
            AddCursor(typeof (RectangleTool), "Rectangle");
            AddCursor(typeof(AgcRectangleTool), "AgcRectangle");
        }

        private static void AddCursor(Type type, string iconName)
        {
            const string assemblyName = "Valvobex.Atlas.Wpf.UI.Cursors";
            // The resource name is built as namespace, icon name and '.cur', for example
            // 'Valvobex.Atlas.Wpf.UI.Cursors.Spot.cur' for SpotTool. A missing resource is
            // skipped, and that tool then gets no cursor.
            var stream = _assembly.GetManifestResourceStream(assemblyName + "." + iconName + ".cur");
            if (stream != null)
            {
                // Dictionary.Add throws on a duplicate key, so each tool type may be registered
                // only once.
                CursorTypes.Add(type, new Cursor(stream));
            }
        }
    }
}
