// Stand-in for the iOS player's static linking: DllImport("__Internal") resolves to the share-sheet library built from share.c.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    static class InternalResolver
    {
#pragma warning disable CA2255 // the stand-in hooks __Internal as soon as the engine assembly loads
        [ModuleInitializer]
        internal static void Init()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (_, e) => Hook(e.LoadedAssembly);
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) Hook(a);
        }

        static void Hook(Assembly a)
        {
            if (a.IsDynamic) return;
            try { NativeLibrary.SetDllImportResolver(a, Resolve); } catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Only __Internal is redirected; returning zero for other names leaves the default .NET
        /// lookup in place.
        /// </summary>
        static IntPtr Resolve(string name, Assembly a, DllImportSearchPath? path) =>
            name == "__Internal" ? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libshare_stub.so")) : IntPtr.Zero;
    }
}
