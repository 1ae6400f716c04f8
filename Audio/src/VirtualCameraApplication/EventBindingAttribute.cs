namespace VirtualCameraApplication
{
    /// <summary>
    /// Marks a method as an event handler that the designer code binds; the value tells which
    /// binding it belongs to.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    internal sealed class EventBindingAttribute : System.Attribute
    {
        public readonly int Binding;
        public EventBindingAttribute(int value)
        {
            Binding = value;
        }
    }
}
