/*
 * Registers SpinFire Professional .3D files and provides static checks for an older archive
 * format. The GetConfigurations and ImportGraphicsModels overrides do no reading: both report
 * success with null outputs. CheckAndConvertOld3DVersion first asks IsOldLegacyFormat whether the
 * file needs converting. If it does, it runs the external executable set in
 * ImportSpinFireProSettings on the file, hides its windows until it exits and turns any failure
 * into an ErrorData with localized text. Exceptions are stored in the ErrorData out value and
 * never reach the caller.
 */
using Caliburn.Micro;
using SpinFire.Common.Extensions;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Utilities;
using SpinFire.IO;
using SpinFire.IO.Options.Visualization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import;

public class SpinFireProImportModel : ImportModel
{
    /// <summary>
    /// Version threshold: a VERSIONTDG of 1200 counts as old legacy, while 1251 or higher does not.
    /// </summary>
    private const int OldLegacy10Version = 1251;

    /// <summary>
    /// Succeeds without reading the file, leaving both the configuration set and the message null.
    /// </summary>
    public override bool GetConfigurations(
        string filePath,
        Visualization2DOptions visualization2DOptions,
        Visualization3DOptions visualization3DOptions,
        out ImportConfigurationsModel importConfigurationsModel,
        out string errorMessage)
    {
        importConfigurationsModel = null;
        errorMessage = null;

        return true;
    }

    /// <summary>
    /// Returns true with a null dictionary and message after disabling the cancel button. Callers
    /// must not expect graphics models from this path.
    /// </summary>
    public override bool ImportGraphicsModels(
        Caliburn.Micro.IEventAggregator events,
        string filePath,
        bool loadOnlyAssemblyTree,
        ProgressNotifierModel progressNotifierModel,
        Visualization2DOptions visualization2DOptions,
        Visualization3DOptions visualization3DOptions,
        out Dictionary<string, GraphicsModel> graphicsModelsByName,
        out string errorMessage,
        ImportConfigurationsModel importConfigurationsModel = null,
        bool isIncrementalLoad = false,
        CancellationToken cancellationToken = default)
    {
        graphicsModelsByName = null;
        errorMessage = null;
        events?.PublishOnUIThreadAsync(new CancelButtonEnabledMessage(false));
        return true;
    }

    public static bool CheckAndConvertOld3DVersion(
    string filePath,
    out ErrorData errorData)
    {
        try
        {
            // IsOldLegacyFormat returns false on a read error as well, and the final return then
            // reports failure from the stored errorData.
            if (IsOldLegacyFormat(filePath, out errorData))
            {
                // Conversion needs a configured path that points to an existing file. Otherwise
                // both localized messages are returned.
                if (!string.IsNullOrWhiteSpace(ImportSpinFireProSettings.Default.SpinFire10ExecutablePath) &&
                    ZlpIOHelper.FileExists(ImportSpinFireProSettings.Default.SpinFire10ExecutablePath))
                {
                    // Start the child process.
                    var psi = new ProcessStartInfo()
                    {
                        CreateNoWindow = true,
                        FileName = ImportSpinFireProSettings.Default.SpinFire10ExecutablePath,
                        Arguments = $"/c \"{filePath}\"",
                        UseShellExecute = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                    };
                    Process p = new Process() { StartInfo = psi };
                    p.Start();

                    // Hide all the spawned windows.
                    do
                    {
                        var mainWindowHandle = p.MainWindowHandle;
                        ProcessUtilities.HideChildWindows(mainWindowHandle, (uint)p.Id);
                    }
                    while (!p.HasExited);

                    //Check if the executable was successful
                    if (p.ExitCode != 0 || !errorData.IsEmpty)
                    {
                        if (errorData.IsEmpty)
                        {
                            errorData = new ErrorData(Application.Current.TryFindResource("CouldNotConvertFile").ToString(), "");
                        }

                        return false;
                    }

                    return true;
                }
                else
                {
                    errorData = new ErrorData(Application.Current.TryFindResource("CouldNotConvertFile").ToString(),
                                                      Application.Current.TryFindResource("OldDot3DFileNotSupported").ToString());
                    return false;
                }
            }
        }
        catch (Exception ex)
        {
            // ErrorData converts implicitly from the exception, so the method returns false
            // instead of throwing.
            errorData = ex;
        }

        // Reached when the file is not old legacy. The result is true unless IsOldLegacyFormat or
        // the conversion stored an error.
        return errorData.IsEmpty;
    }

    public static bool IsOldLegacyFormat(string filePath, out ErrorData errorData)
    {
        errorData = new ErrorData();
        try
        {
            // FileShare.ReadWrite lets the check open a file that another process has open for
            // writing. Disposing the archive also closes the stream.
            using (ZipArchive archive = new ZipArchive(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                ZipArchiveEntry catalogEntry = archive.GetEntry("sf_catalog.xml");
                if (catalogEntry != null)
                {
                    ZipArchiveEntry propEntry = archive.GetEntry("properties.xml");
                    if (propEntry != null)
                    {
                        XDocument propciesDoc = XDocument.Load(propEntry.Open());
                        // Old legacy only when the archive has both sf_catalog.xml and
                        // properties.xml and the first PROPERTIES/VERSIONTDG element parses below
                        // the threshold. Missing entries give false with no error.
                        if (Convert.ToInt32(propciesDoc.XPathSelectElements("PROPERTIES/VERSIONTDG").ToList()[0].Value) < OldLegacy10Version)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        catch (Exception ex)
        {
            // A non-zip file, a missing VERSIONTDG element or a non-numeric value ends here:
            // false, with the exception stored in errorData.
            errorData = ex;
            return false;
        }
    }

    public override ImportModel Copy() => Copy(new SpinFireProImportModel());

    public SpinFireProImportModel() : base(
        SpinFireProName,
        new(SpinFireProName))
    {
        DisplayName = "SpinFire Professional";
        ContentTypes = new() { ZetaLongPaths.ZlpContentType.SpinFirePro };
        // The regex expects ".3D" in upper case at the end of the path.
        Extensions = ".3D";
        ExtensionRegexPattern = "\\.(3D)$";
    }
}
