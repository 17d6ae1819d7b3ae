using System.Text;

internal static class VolumeSerialReader
{
    /// <summary>
    /// Gets the serial number of the first ready, fixed drive whose volume information can be read.
    /// </summary>
    /// <returns>The drive serial number as a 10-character string (zero-padded). Returns empty string if no drive yields a serial.</returns>
    public static string GetVolumeSerial()
    {
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();

            for (int i = 0; i < drives.Length; i++)
            {
                #region try to get disk drive info
                System.IO.DriveInfo drive = drives[i];
                // Only fixed drives that report ready are queried.
                if (drive.DriveType != System.IO.DriveType.Fixed || !drive.IsReady)
                    continue;

                StringBuilder volumeLabel = new StringBuilder(256);
                StringBuilder fileSystemName = new StringBuilder(256);

                // Only the drive letter is kept, so the root path is always "X:\"; only the serial
                // number is used from this call.
                if (NativeVolumeApi.a(drive.Name[0] + ":\\", volumeLabel, (uint)(volumeLabel.Capacity - 1), out uint serialNumber, out uint maxComponentLength, out uint fileSystemFlags, fileSystemName, (uint)(fileSystemName.Capacity - 1)))
                {
                    // Serials above int.MaxValue turn negative here, so the text then carries a
                    // minus sign after the padding zeros: 4294967295 becomes -1, giving
                    // "00000000-1".
                    int serial = (int)serialNumber;
                    return serial.ToString().PadLeft(10, '0');
                }
                #endregion
            }

            // Reached when there are no drives or none yields volume information.
            return string.Empty;
    }
}
