using System;
using System.Collections.Generic;
using System.Reflection;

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

        public void AddEventListener(object listener)
        {
            lock (listeners)
            {
                // Walk the base classes too: GetMethods does not return private methods declared in a base class.
                for (var type = listener.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (!method.IsDefined(typeof(EventListener), false))
                        {
                            continue;
                        }
                        var eventType = method.GetParameters()[0].ParameterType;
                        List<KeyValuePair<object, MethodInfo>> methods;
                        if (!listeners.TryGetValue(eventType, out methods))
                        {
                            listeners[eventType] = methods = new List<KeyValuePair<object, MethodInfo>>();
                        }
                        methods.Add(new KeyValuePair<object, MethodInfo>(listener, method));
                    }
                }
            }
        }

        public void BroadcastEvent(DispatchedEvent evt)
        {
            KeyValuePair<object, MethodInfo>[] methods;
            lock (listeners)
            {
                List<KeyValuePair<object, MethodInfo>> registeredMethods;
                if (!listeners.TryGetValue(evt.GetType(), out registeredMethods))
                {
                    return;
                }
                methods = registeredMethods.ToArray();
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
