// Stand-in for Mono.Android's Android.Runtime: the Java object interface, the resource designer
// attribute by which the app's assembly is found, and ResourceIdManager (nothing to update: every
// resource id of this stand-in is the constant written in the app's Resource class).
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>
    /// Marks the assembly that holds the app's Resource class; IsApplication marks the app itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
