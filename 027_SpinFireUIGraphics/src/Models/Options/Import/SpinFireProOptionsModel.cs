/*
 * Adds one option, SpinFire10ExecutablePath, to the base import options and validates it.
 * InitializeOptions creates that option once. GetOptions appends it to the base list, sorts the
 * list and caches it. IsOptionValid routes checks for that option name to a private method that
 * tests file existence and a minimum product version.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Core.Diagnostics;
using SpinFire.UI.Graphics.Models.Import;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;

using ZetaLongPaths;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
  public class SpinFireProOptionsModel : 
    ImportOptionsModel
  {
    private const string sf10MinimumVersion = "11.1.1950.2";
    private OpenFilePathOptionModel spinFire10ExecutablePath;

    public OpenFilePathOptionModel SpinFire10ExecutablePath
    {
      get => this.spinFire10ExecutablePath;
      set => this.spinFire10ExecutablePath = value;
    }

    /// <summary>
    /// Checks the option's NewValue, not its Value. A null, empty or whitespace path passes.
    /// Otherwise the file must exist, and its ProductVersion must parse and be no lower than
    /// sf10MinimumVersion. On failure, errorData receives a message looked up in the application
    /// resources.
    /// </summary>
    private bool IsSpinFire10ExecutablePathValid( ref ErrorData errorData)
    {
      string path = (string) SpinFire10ExecutablePath.NewValue;
      if (!string.IsNullOrWhiteSpace(path))
      {
        if (!ZlpIOHelper.FileExists(path))
        {
          errorData = new ErrorData(Application.Current.TryFindResource("FileNotFound").ToString(),
                            "");
          return false;
        }
        // A ProductVersion that is missing or has no dotted numbers is reported as a validation
        // error, the same as a version that is too old.
        Version productVersion;
        if (!Version.TryParse(FileVersionInfo.GetVersionInfo(path).ProductVersion, out productVersion) ||
            productVersion.CompareTo(new Version(sf10MinimumVersion)) < 0)
        {
          errorData = new ErrorData(Application.Current.TryFindResource("SpinFire10VersionOlderThanNeeded").ToString(),
                            "");
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Any name other than "SpinFire10ExecutablePath" is reported valid with a default ErrorData.
    /// errorData is assigned first because it is an out parameter, and it is then passed by ref so
    /// the path check can overwrite it.
    /// </summary>
    public override bool IsOptionValid( string optionModelName, out ErrorData errorData)
    {
      errorData = new ErrorData();
      return !(optionModelName == "SpinFire10ExecutablePath") || this.IsSpinFire10ExecutablePathValid( ref errorData);
    }

    public override List<SpinFire.Graphics.Models.Options.OptionModel> GetOptions()
    {
      if (this.OptionModels == null)
      {
        List<SpinFire.Graphics.Models.Options.OptionModel> options = base.GetOptions();
        options.Add(SpinFire10ExecutablePath);
        this.OptionModels = SpinFire.Graphics.Models.ImportExportOptionsModel.SortOptions(options);
      }
      return this.OptionModels;
    }

    public override void InitializeOptions()
    {
      if (this.AreOptionsInitialized)
        return;
      SpinFire10ExecutablePath = new OpenFilePathOptionModel(this.ImportExportModel, 
                                    "SpinFire10ExecutablePath",
                                    "SpinFire 10 Application (SpinFire.exe)|SpinFire.exe",
                                    1, 
                                    false,
                                    null);
      base.InitializeOptions();
    }

    public SpinFireProOptionsModel(SpinFireProImportModel spinFireProImportModel, ISettingsWrapper settings)
      : base(spinFireProImportModel,
             "SpinFirePro", 
             settings)
    {
    }
  }
}
