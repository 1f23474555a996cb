using System;

namespace BranoVex.EventDispatcher
{
    /// <summary>Marks a method with one DispatchedEvent parameter to be called by the GED for events of that type.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class EventListener : Attribute
    {
    }
}
