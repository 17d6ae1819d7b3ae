// Stand-in for SharpShell (Explorer's shell-extension host API; not served by any registry),
// written from the callers in this repository: the attributes that describe a shell server.
// Registration with Explorer is not part of this stand-in.
using System;

namespace SharpShell.Attributes
{
    /// <summary>What kind of shell item a server is associated with.</summary>
    public enum AssociationType
    {
        /// <summary>The class of the given file extensions.</summary>
        ClassOfExtension
    }

    /// <summary>Associates a server with file extensions (or other shell items).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class COMServerAssociationAttribute : Attribute
    {
        public COMServerAssociationAttribute(AssociationType associationType, params string[] associations)
        {
        }
    }

    /// <summary>The name under which the server is shown.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string displayName)
        {
        }
    }

    /// <summary>Options of a preview handler server.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PreviewHandlerAttribute : Attribute
    {
        /// <summary>True to run the handler outside the low-integrity isolation process.</summary>
        public bool DisableLowILProcessIsolation { get; set; }
    }

    /// <summary>Marks a static method (Type serverType, RegistrationType registrationType) run on unregistration.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CustomUnregisterFunctionAttribute : Attribute
    {
    }
}

namespace SharpShell.ServerRegistration
{
    /// <summary>Which registry view a registration is for.</summary>
    public enum RegistrationType
    {
        OS32Bit,
        OS64Bit
    }
}
