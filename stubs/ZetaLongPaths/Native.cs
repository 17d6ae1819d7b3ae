// Stand-in for the ZetaLongPaths library (not served by a package registry): the native flags
// that callers pass to ZlpIOHelper.CreateFileHandle and read from directory attributes.
using System;

namespace ZetaLongPaths.Native
{
    public enum CreationDisposition : uint
    {
        CreateNew = 1,
        CreateAlways = 2,
        OpenExisting = 3,
        OpenAlways = 4,
        TruncateExisting = 5
    }

    [Flags]
    public enum FileAccess : uint
    {
        GenericRead = 0x80000000,
        GenericWrite = 0x40000000
    }

    [Flags]
    public enum FileShare : uint
    {
        None = 0,
        Read = 1,
        Write = 2,
        Delete = 4
    }

    /// <summary>The same bits as System.IO.FileAttributes.</summary>
    [Flags]
    public enum FileAttributes : uint
    {
        Readonly = 0x1,
        Hidden = 0x2,
        System = 0x4,
        Directory = 0x10,
        Archive = 0x20,
        Normal = 0x80,
        Temporary = 0x100
    }
}
