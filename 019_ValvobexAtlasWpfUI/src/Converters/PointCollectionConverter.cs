/*
 * Copies a list of points into a new PointCollection, and a PointCollection back into a new
 * List<Point>; input of any other type gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class PointCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Any IList<Point> is accepted, including Point arrays. The points are copied, so
            // later changes to the source list do not appear in the result.
            var list = value as IList<Point>;
            
            if (list != null)
            {
                var collection = new PointCollection();
                foreach (var point in list)
                {
                    collection.Add(point);
                }
                return collection;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            var list = value as PointCollection;

            if (list != null)
            {
                // Works because PointCollection is an IEnumerable<Point>; each call returns a new
                // list.
                return list.ToList();
            }

            return null;
        }
    }
}
