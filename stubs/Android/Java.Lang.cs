// Stand-in for the Java interop types of Mono.Android (Java.Lang.Object, Java.Lang.Class,
// Android.Runtime) so the Android Auto code compiles and runs on net10.0. No Java VM is behind them.
using System;

namespace Android.Runtime
{
    /// <summary>What every bound Java object is. Here the handle is always zero.</summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>Names the Java type a class binds. Kept only so code that names it compiles.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Java.Lang
{
    /// <summary>Base of the Android types and of the app's listeners. A plain .NET object here.</summary>
    public class Object : global::Android.Runtime.IJavaObject
    {
        public global::System.IntPtr Handle => global::System.IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    /// <summary>A Java class token; here it wraps the .NET type (used by CarContext.GetCarService).</summary>
    public sealed class Class : Object
    {
        private Class(global::System.Type type) { Type = type; }

        public global::System.Type Type { get; }

        public string Name => Type.FullName ?? Type.Name;

        public static Class FromType(global::System.Type type) =>
            new Class(type ?? throw new global::System.ArgumentNullException(nameof(type)));

        public override string ToString() => "class " + Name;
    }
}
