using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Valvobex.Atlas.DocXEngine.Extensions
{
    public static class PropertyInfoExtensions
    {
        /// <summary>
        /// Cached Type handles so each property check does not call typeof again.
        /// </summary>
        private static readonly Type enumerableType = typeof(IEnumerable);
        private static readonly Type enumerableGenericType = typeof(IEnumerable<>);
        private static readonly Type listGenericType = typeof(List<>);

        // Useful for determining if a given property dealing with lists or elements
        public static Boolean IsGenericEnumerable(this PropertyInfo pi)
        {
            Type propertyType = pi.PropertyType;

            if (!propertyType.IsGenericType)
                return false;

            Type propertyGenericTypeDefinition = propertyType.GetGenericTypeDefinition();

            // Only properties declared exactly as IEnumerable<> or List<> count. ICollection<>,
            // IList<> and arrays return false here.
            if (propertyGenericTypeDefinition == enumerableGenericType || propertyGenericTypeDefinition == listGenericType)
                return true;

            return false;
        }

        // Useful for grabbing the inner type of a particular argument such as a List<T>, T can also be referenced to
        // many OpenXmlElements in our engine that contain inner items
        public static Type GetGenericItemType(this PropertyInfo pi)
        {
            Type propertyType = pi.PropertyType;

            // Non-generic types, including arrays such as string[], yield null rather than an item
            // type.
            if (!propertyType.IsGenericType)
                return null;

            // at this point I will just assume the property has 1 generic type for its element
            Type genericItemType = propertyType.GetGenericArguments().FirstOrDefault();

            return genericItemType;
        }

        // Useful for determining if a given property is a non-generic enumerable type
        public static Boolean IsEnumerable(this PropertyInfo pi)
        {
            Type propertyType = pi.PropertyType;

            // The generic check excludes generic types, so string also passes because it
            // implements IEnumerable.
            return !propertyType.IsGenericType && enumerableType.IsAssignableFrom(propertyType);
        }

        // A helper method to return all elements contained in an enumerable or generic enumerable as an ArrayList
        public static ArrayList GetValueList(this PropertyInfo pi, Object instance)
        {
            // results array
            var resultsArray = new ArrayList();

            // if this instance is null return it
            if (instance == null)
                return resultsArray;

            Object piValue = pi.GetValue(instance, null);

            if (piValue == null)
                return resultsArray;

            // Generic types other than IEnumerable<> or List<>, such as IList<T>, fall through to
            // an empty list even when their value is enumerable. A string property yields its
            // characters.
            if (IsGenericEnumerable(pi) || IsEnumerable(pi))
            {
                // grab the property value as IEnumerable
                IEnumerable piEnumerable = (IEnumerable)piValue;

                foreach (object item in piEnumerable)
                {
                    resultsArray.Add(item);
                }
            }

            return resultsArray;
        }
    }
}
