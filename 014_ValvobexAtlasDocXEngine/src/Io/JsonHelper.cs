/*
 * Builds Newtonsoft.Json serializers and settings with one shared configuration: nulls omitted,
 * indented output, reference ids preserved, depth limit 10000, and a custom contract resolver.
 * Each call returns a new instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Valvobex.Atlas.DocXEngine.Io
{
    public static class JsonHelper
    {

        private class JsonContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);

                // When the default contract would write the type as a single string, an object
                // contract is built instead, so its members are serialized one by one.
                if (contract is JsonStringContract)
                {
                    return CreateObjectContract(objectType);
                }

                return contract;
            }

            /// <summary>
            /// Reads the member name from a lambda body, unwrapping a conversion node such as the
            /// boxing of a value-type member.
            /// </summary>
            private static string GetPropertyName<T>(Expression<Func<T, object>> exp)
            {
                MemberExpression body = exp.Body as MemberExpression;

                if (body == null)
                {
                    UnaryExpression ubody = (UnaryExpression)exp.Body;
                    body = ubody.Operand as MemberExpression;
                }

                return body.Member.Name;
            }
        }

        public static JsonSerializerSettings CreateSettings()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new JsonContractResolver(),
                Formatting = Formatting.Indented,
                MaxDepth = 10000,
                PreserveReferencesHandling = PreserveReferencesHandling.All
            };

            return settings;
        }

        public static JsonSerializer CreateSerializer()
        {
            // Mirrors CreateSettings; change both together to keep the output of the two alike.
            JsonSerializer serializer = new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new JsonContractResolver(),
                Formatting = Formatting.Indented,
                PreserveReferencesHandling = PreserveReferencesHandling.All,
                MaxDepth = 10000
            };

            return serializer;
        }
    }
}
