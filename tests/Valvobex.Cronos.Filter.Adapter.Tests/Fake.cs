using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Valvobex.Cronos.Filter.Adapter.Tests
{
    /// <summary>
    /// Interface fake for the tests: answers the methods given in Handlers by name and every
    /// other member with its type's default.
    /// </summary>
    internal sealed class Fake : RealProxy, IRemotingTypeInfo
    {
        private readonly Type[] _types;
        public readonly Dictionary<string, Func<object[], object>> Handlers = new Dictionary<string, Func<object[], object>>();

        public Fake(params Type[] types) : base(types[0])
        {
            _types = types;
        }

        public T As<T>()
        {
            return (T)GetTransparentProxy();
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return Array.Exists(_types, t => fromType.IsAssignableFrom(t));
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object result = null;
            if (Handlers.TryGetValue(method.Name, out var handler))
            {
                result = handler(call.Args);
            }
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
            {
                result = Activator.CreateInstance(method.ReturnType);
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
