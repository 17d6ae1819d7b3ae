/*
 * Hooks a preview handler into the Windows shell for .ACT3D and .3D files, and on unregistration
 * runs regsvr32 on a separate native DLL. The host calls DoPreview, which passes the selected
 * file's path to SpinFirePreviewHandlerControl and builds its UI before returning it. The
 * unregister step finds that DLL through two registry lookups, taking the folder of a registered
 * executable.
 */
using SharpShell.ServerRegistration;
using SharpShell.SharpPreviewHandler;

namespace SpinFire.WindowsShellExtensions.PreviewHandler
{
    using Microsoft.Win32;
    using SharpShell.Attributes;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using SpinFire.Common.Managers;
    using SpinFire.Common.Utilities;

    [ComVisible(true)]
    [Guid("D9C5EF33-611A-4876-A9DC-671DBB4DFB5B")]
    [DisplayName("SpinFire Preview Handler")]
    [ProgId("SpinFire.PreviewHandler")]
    [PreviewHandler(DisableLowILProcessIsolation = true)]
    [COMServerAssociation(AssociationType.ClassOfExtension, ".ACT3D", ".3D")]
    public class PreviewHandler : SharpPreviewHandler
    {
        protected override PreviewHandlerControl DoPreview()
        {
            var control = new SpinFirePreviewHandlerControl(SelectedFilePath);

            // The constructor only stores the path and hooks events, so the thumbnail and load
            // button exist only after this call.
            control.InitializeComponent();

            return control;
        }

        [CustomUnregisterFunction]
        public static void UnregisterFunction(Type serverType, RegistrationType registrationType)
        {
            var CLSID = RegistryUtilities.GetRegistryKeyValueAsString($@"{Registry.ClassesRoot}\SpinFirePro.Application\CLSID", "none");

            if (string.IsNullOrEmpty(CLSID))
            {
                return;
            }

            // On a 64-bit OS the lookup goes through Wow6432Node. The quotes that often wrap
            // LocalServer32 paths are trimmed, so "C:\App\app.exe" becomes C:\App\app.exe and the
            // DLL is then looked for at C:\App\X64\NewShell3DSupport.dll.
            var executablePath = RegistryUtilities.GetRegistryKeyValueAsString($@"{Registry.ClassesRoot}{(Environment.Is64BitOperatingSystem ? "\\Wow6432Node" : string.Empty)}\CLSID\{CLSID}\LocalServer32", "none").Trim('\"');

            if (string.IsNullOrEmpty(executablePath))
            {
                return;
            }

            var dllPreviewHandlerPath = Path.GetDirectoryName(executablePath);

            var shell3DSupportPath = !string.IsNullOrEmpty(dllPreviewHandlerPath) ? Path.Combine(dllPreviewHandlerPath, "X64", "NewShell3DSupport.dll") : null;

            if (shell3DSupportPath != null && File.Exists(shell3DSupportPath))
            {
                try
                {
                    // /s keeps regsvr32 silent, and no shell execute and no window keep the run
                    // hidden. WaitForExit blocks until it ends, and a start failure goes to
                    // telemetry instead of reaching the caller.
                    var regsvr32_uac = new Process
                    {
                        StartInfo =
                        {
                            FileName = "regsvr32.exe",
                            Arguments = "/s \"" + shell3DSupportPath + "\"",
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            RedirectStandardOutput = true
                        }
                    };

                    regsvr32_uac.Start();

                    regsvr32_uac.WaitForExit();

                    regsvr32_uac.Close();
                }
                catch (Exception ex)
                {
                    TelemetryManager.TrackException(ex);
                }
            }
        }
    }
}
