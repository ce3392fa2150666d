using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace CalleRix.Tests
{
    /// <summary>
    /// ArchiveManager carries WPF's ThemeInfo attribute, and ResourceManager reads the assembly's
    /// attributes, so the type must resolve here where WPF does not run: PresentationFramework is
    /// answered with an empty assembly holding only that attribute's type.
    /// </summary>
    internal static class ThemeInfoResolver
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Assembly presentationFramework = null;
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                if (name.Name != "PresentationFramework")
                    return null;
                if (presentationFramework == null)
                {
                    var assembly = new PersistedAssemblyBuilder(new AssemblyName(name.Name) { Version = name.Version }, typeof(object).Assembly);
                    assembly.DefineDynamicModule(name.Name).DefineType("System.Windows.ThemeInfoAttribute", TypeAttributes.Public, typeof(Attribute)).CreateType();
                    var image = new MemoryStream();
                    assembly.Save(image);
                    image.Position = 0;
                    presentationFramework = context.LoadFromStream(image);
                }
                return presentationFramework;
            };
        }
    }
}
