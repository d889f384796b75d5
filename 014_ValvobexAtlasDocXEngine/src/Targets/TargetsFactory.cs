using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Valvobex.Atlas.DocXEngine.Targets
{
    /// <summary>
    /// Targets factory.
    /// </summary>
    public static class TargetsFactory
    {
        /// <summary>
        /// Gets or sets the defined format for report generation.
        /// </summary>
        private static string format;

        /// <summary>
        /// Acts as a simple cache for all retrieved constructors.
        /// </summary>
        private static readonly Dictionary<Type, ConstructorInfo[]> typeConstructors;

        /// <summary>
        /// Gets the factory type mappings.
        /// </summary>
        private static readonly List<FactoryMapping> factoryMappings;

        /// <summary>
        /// Registers the built-in DocX implementations and makes DocX the default format before any
        /// Create call can run.
        /// </summary>
        static TargetsFactory()
        {
            typeConstructors = new Dictionary<Type, ConstructorInfo[]>();
            factoryMappings = new List<FactoryMapping>();

            SetFormat("DocX");

            AddDocx(typeof(IDocAnalysis),           typeof(DocX.DocXAnalysis));
            AddDocx(typeof(Contexts.IDocBuilder),   typeof(DocX.DocXBuilder));
            AddDocx(typeof(Contexts.IDocStateBuilder), typeof(DocX.DocXStateBuilder));
            AddDocx(typeof(IDocContext),            typeof(DocX.DocXContext));
            AddDocx(typeof(IDocElement),            typeof(DocX.DocXElement));
        }

        /// <summary>
        /// Sets the target format to the value provided.
        /// </summary>
        /// <param name="targetFormat"></param>
        public static void SetFormat(string targetFormat)
        {
            // This is static state, so it changes the format used by every later Create call in
            // the process.
            format = targetFormat;
        }


        /// <summary>
        /// Adds an externally defined mapping.
        /// </summary>
        /// <param name="mapping">Information on how to map a type from a base type to an implementation type for a give document/report format.</param>
        public static void AddMapping(FactoryMapping mapping)
        {
            // There is no duplicate check. Among mappings for the requested format, the one added
            // last is tried first. A later mapping therefore overrides a built-in one that has the
            // same base type and constructor shape.
            factoryMappings.Add(mapping);
        }


        /// <summary>
        /// Add a mapping from base type to implementation type for the DocX document/report format.
        /// </summary>
        /// <param name="baseType"></param>
        /// <param name="implementationType"></param>
        private static void AddDocx(Type baseType, Type implementationType)
        {
            AddMapping
          (
            new FactoryMapping()
            {
                BaseType = baseType,
                ImplementationType = implementationType,
                Format = "DocX"
            }
          );
        }


        /// <summary>
        /// Compares two lists of <see cref="Type"/> (e.g. method parameter types).
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        private static bool AreTypesListEqual(List<Type> list1, List<Type> list2)
        {
            if ((list1 == null) && (list2 == null))
            {
                return true;
            }

            if (list1.Count == 0 && list2.Count == 0)
            {
                return true;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            // Types at the same position match when they are equal or assignable in either
            // direction. For example, a parameter declared as object matches a string argument,
            // and so does a string parameter matched against an object argument.
            for (int i = 0; i < list1.Count; i++)
            {
                if (list2[i] == null)
                {
                    // A null argument matches any parameter that can hold null.
                    if (list1[i].IsValueType && Nullable.GetUnderlyingType(list1[i]) == null)
                    {
                        return false;
                    }

                    continue;
                }

                if (list1[i] != list2[i])
                {
                    if (!list1[i].IsAssignableFrom(list2[i]) && !list2[i].IsAssignableFrom(list1[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Create the type matching the format.
        /// </summary>
        /// <typeparam name="T">Type to retrieve.</typeparam>
        /// <param name="arguments">Constructor parameters.</param>
        /// <returns>A new instance (based on the format type information) of the specified type and initialized with the specified arguments.</returns>
        public static T Create<T>(params object[] arguments)
        {
            return CreateFormat<T>(format, arguments);
        }

        /// <summary>
        /// Create the type matching the format.
        /// </summary>
        /// <typeparam name="T">Type to retrieve.</typeparam>
        /// <param name="format">Format type.</param>
        /// <param name="arguments">Constructor parameters.</param>
        /// <returns>A new instance (based on the format type information) of the specified type and initialized with the specified arguments.</returns>
        public static T CreateFormat<T>(string format, params object[] arguments)
        {
            // Argument types come from the runtime objects, not from declared types.
            List<Type> argTypeList = arguments.Select(x => x?.GetType()).ToList();

            Type baseType = typeof(T);

            List<ImpFormat> implList = factoryMappings.Where(x => x.BaseType == baseType).Select(x => new ImpFormat() { Impl = x.ImplementationType, Format = x.Format }).ToList();
            List<ImpFormat> finalList = new List<ImpFormat>();

            foreach (ImpFormat implType in implList)
            {
                ConstructorInfo[] constructors = implType.Impl.GetConstructors();

                foreach (ConstructorInfo constructor in constructors)
                {
                    ParameterInfo[] pi = constructor.GetParameters();
                    List<Type> parameterTypeList = pi.Select(x => x.ParameterType).ToList();
                    if (AreTypesListEqual(parameterTypeList, argTypeList))
                    {
                        // Implementations for the requested format go to the front, with the
                        // latest registration first. Other formats are appended in registration
                        // order and are used only when no implementation for the requested format
                        // has a matching constructor.
                        if (implType.Format == format)
                        {
                            finalList.Insert(0, implType);
                        }
                        else
                        {
                            finalList.Add(implType);
                        }
                    }
                }
            }

            // No registered implementation has a constructor matching the arguments. This returns
            // null for reference types instead of throwing.
            if (finalList.Count == 0)
            {
                return default(T);
            }

            ImpFormat type = finalList.First();

            object instance = Activator.CreateInstance(type.Impl, arguments);
            if (instance == null)
            {
                return default(T);
            }

            return (T)instance;
        }

        /// <summary>
        /// Associates an implementation type with a format type.
        /// </summary>
        private class ImpFormat
        {
            /// <summary>
            /// Gets or sets the implementation type.
            /// </summary>
            public Type Impl { get; set; }

            /// <summary>
            /// Gets or sets the format associated with the implementation type.
            /// </summary>
            public string Format { get; set; }
        }
    }
}
