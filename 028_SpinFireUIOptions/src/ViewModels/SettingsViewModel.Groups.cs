using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.UI.Options.ViewModels
{
  public sealed partial class SettingsViewModel
  {
    /// <summary>
    /// The Centro workspace the main window works in.
    /// </summary>
    public WorkspaceSettingsViewModel WorkspaceViewModel { get; } = new WorkspaceSettingsViewModel();

    /// <summary>
    /// What viewers opened later start with.
    /// </summary>
    public ViewerStartSettingsViewModel ViewerSettingsViewModel { get; } = new ViewerStartSettingsViewModel();

    public GeneralSettingsViewModel GeneralSettingsViewModel { get; } = new GeneralSettingsViewModel();
  }

  /// <summary>
  /// A connected workspace loads its whole tree from Centro itself.
  /// </summary>
  public class WorkspaceSettingsViewModel : PropertyChangedBase
  {
    public bool IsConnected { get; set; }
  }

  public class ViewerStartSettingsViewModel : PropertyChangedBase
  {
    /// <summary>
    /// The visibility of the errors and warnings list, output and console panels.
    /// </summary>
    public Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> ViewerPanelsVisibility { get; set; }
  }

  public class GeneralSettingsViewModel : PropertyChangedBase
  {
    /// <summary>
    /// Whether a save to Centro also makes the file's share link.
    /// </summary>
    public bool AutoGenerateLinksSaveToCentro { get; set; }
  }
}
