using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The Win32 volume-information call VolumeSerialReader reads the drive serial with.
/// </summary>
internal static class NativeVolumeApi
{
    [DllImport("kernel32.dll", EntryPoint = "GetVolumeInformationW", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, uint volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, uint fileSystemNameSize);

    /// <summary>
    /// Returns false when the volume information cannot be read; on a system without kernel32
    /// (Mono on Linux) the call fails the same way, so the reader goes on to the next drive.
    /// </summary>
    internal static bool a(string rootPathName, StringBuilder volumeNameBuffer, uint volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, uint fileSystemNameSize)
    {
        try
        {
            return GetVolumeInformation(rootPathName, volumeNameBuffer, volumeNameSize, out volumeSerialNumber, out maximumComponentLength, out fileSystemFlags, fileSystemNameBuffer, fileSystemNameSize);
        }
        catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
        {
            volumeSerialNumber = maximumComponentLength = fileSystemFlags = 0;
            return false;
        }
    }
}
