using System;
using System.Collections.Generic;
using System.Reflection;
using BranoVex.Util;

namespace BranoVex.EventDispatcher
{
    /// <summary>
    /// Calls the [EventListener] methods of registered objects, on the broadcasting thread, for events of exactly the
    /// method's parameter type.
    /// </summary>
    public class GlobalEventDispatcher
    {
        public static readonly GlobalEventDispatcher GED = new GlobalEventDispatcher();

        private readonly Dictionary<Type, List<KeyValuePair<object, MethodInfo>>> listeners = new Dictionary<Type, List<KeyValuePair<object, MethodInfo>>>();
        private readonly HashSet<object> registered = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public void AddEventListener(object listener)
        {
            lock (listeners)
            {
                if (registered.Contains(listener))
                {
                    return;
                }
                // Walk the base classes too: GetMethods does not return private methods declared in a base class.
                for (var type = listener.GetType(); type != null; type = type.BaseType)
                {
                    var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                    foreach (var method in type.GetMethods(flags))
                    {
                        if (!method.IsDefined(typeof(EventListener), false))
                        {
                            continue;
                        }
                        var parameters = method.GetParameters();
                        if (parameters.Length != 1 || !typeof(DispatchedEvent).IsAssignableFrom(parameters[0].ParameterType))
                        {
                            Debug.LogError("EventListener " + type.FullName + "." + method.Name + " must take one DispatchedEvent");
                            continue;
                        }
                        List<KeyValuePair<object, MethodInfo>> methods;
                        if (!listeners.TryGetValue(parameters[0].ParameterType, out methods))
                        {
                            listeners[parameters[0].ParameterType] = methods = new List<KeyValuePair<object, MethodInfo>>();
                        }
                        methods.Add(new KeyValuePair<object, MethodInfo>(listener, method));
                        registered.Add(listener); // only objects with listeners are kept
                    }
                }
            }
        }

        public void BroadcastEvent(DispatchedEvent evt)
        {
            KeyValuePair<object, MethodInfo>[] methods;
            lock (listeners)
            {
                List<KeyValuePair<object, MethodInfo>> list;
                if (!listeners.TryGetValue(evt.GetType(), out list) || list.Count == 0)
                {
                    return;
                }
                methods = list.ToArray();
            }
            var arguments = new object[] { evt };
            foreach (var method in methods)
            {
                try
                {
                    method.Value.Invoke(method.Key, arguments);
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.Debug.LogError("Error in event listener " + method.Key.GetType().FullName + "." + method.Value.Name + " for " + evt.GetType().Name + ": " + e.InnerException);
                }
            }
        }
    }
}
