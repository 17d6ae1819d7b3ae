/*
 * Shows a toolbar of shortcut buttons and turns each button click into a measurement, note or
 * physical-property action. The constructor loads the button layout from the shared settings
 * directory when that is enabled, falls back to the local toolbar file, and falls back again to
 * the default layout if loading fails. For the graphics toolbar it subscribes to the 3D assembly
 * tree's selection model so the physical-property buttons are enabled or disabled whenever the
 * selection changes. Event-aggregator messages toggle or set the panel's visibility, disable
 * graphics buttons, and refresh the license-dependent binding.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using SpinFire.Common.ViewModels.ShortcutToolBar;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.IO.Models.ShortcutToolBar;
using SpinFire.IO.Utilities;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Assembly;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels.ShortcutToolBar;

public class ShortcutToolBarInformationPanelViewModel : InformationPanelViewModel, IHandle<UpdateShortcutToolBarMessage>, IHandle<LicenseStatusChangedMessage>, IHandle<DisableToolBarGraphicsButtonsMessage>
{
    #region Settings Changed

    /// <summary>
    /// Static change notification raised with a null sender; bindings to static members such as
    /// IsLicensed listen here, since the instance NotifyOfPropertyChange does not reach them.
    /// </summary>
    public static event PropertyChangedEventHandler StaticPropertyChanged;

    private static void OnStaticPropertyChanged<T>(Expression<Func<T>> propertyLambda)
    {
        StaticPropertyChanged?.Invoke(null, propertyLambda.ToPropertyChangedEventArgs());
    }

    #endregion Settings Changed

    #region Public Properties

    /// <summary>
    /// Built once in the constructor, with one item per button name in the loaded toolbar model; it
    /// is never rebuilt afterwards.
    /// </summary>
    private readonly BindableCollection<ShortcutToolBarItemViewModel> toolBarButtons;

    public BindableCollection<ShortcutToolBarItemViewModel> ToolBarButtons => toolBarButtons;

    private readonly ToolBarPanelViewModel toolBarPanelViewModel;

    /// <summary>
    /// Set only for the Graphics toolbar type; for other types it stays null and
    /// EnableDisableRequiredButtons disables every physical-property button.
    /// </summary>
    private readonly TreeListViewSelectionModel<AssemblyItemViewModel>? selectionModel;

    private readonly ShortcutToolBarModel shortcutToolBarModel;

    private bool disableToolBarGraphicsButtons;

    public bool DisableToolBarGraphicsButtons
    {
        get => disableToolBarGraphicsButtons;
        set
        {
            if (disableToolBarGraphicsButtons != value)
            {
                disableToolBarGraphicsButtons = value;
                NotifyOfPropertyChange(() => DisableToolBarGraphicsButtons);
            }
        }
    }

    private Visibility visibility = Visibility.Visible;

    /// <summary>
    /// The setter acts only on a real change, and it publishes
    /// UpdateShortcutToolBarAnchorableMessage before raising the change notification.
    /// </summary>
    public override Visibility Visibility
    {
        get => visibility;
        set
        {
            if (visibility != value)
            {
                visibility = value;
                Events.PublishOnUIThreadAsync(new UpdateShortcutToolBarAnchorableMessage(Visibility));
                NotifyOfPropertyChange(() => Visibility);
            }
        }
    }

    #endregion Public Properties

    private void ToolBarPanel_OnSelectionChanged(object sender, SelectionChangedEventArgs<AssemblyItemViewModel> e)
    {
        EnableDisableRequiredButtons();
    }

    /// <summary>
    /// Enables or disables buttons flagged IsPhysicalPropertyCalculation and leaves every other
    /// button alone. At most one of the two flags becomes true, and with nothing selected both stay
    /// false, so all such buttons are disabled.
    /// </summary>
    private void EnableDisableRequiredButtons()
    {
        bool enableMultiSelectOnly = false;
        bool enableSingleSelectOnly = false;
        if (selectionModel is not null)
        {
            // With a multi-selection, the selection model's ContextMenuId picks the mode: 1 gives
            // multi-select-only and 2 gives single-select-only. Any other id leaves both flags
            // false.
            if (selectionModel.IsMultiSelect)
            {
                switch (selectionModel.ContextMenuId)
                {
                    case 1:
                        enableMultiSelectOnly = true;
                        break;
                    case 2:
                        enableSingleSelectOnly = true;
                        break;
                }
            }
            else if (selectionModel.IsSingleSelect && selectionModel.FirstSelectedItem is AssemblyItemViewModel assemblyItemViewModel)
            {
                switch (assemblyItemViewModel.AssemblyItemModel.Type)
                {
                    case AssemblyItemModel.AssemblyItemType.Assembly:
                    case AssemblyItemModel.AssemblyItemType.MountPointRemovable:
                    case AssemblyItemModel.AssemblyItemType.MultiBodyNode:
                    case AssemblyItemModel.AssemblyItemType.NonPhysicsDataNode:
                        enableMultiSelectOnly = true;
                        break;
                    case AssemblyItemModel.AssemblyItemType.SubPart:
                    case AssemblyItemModel.AssemblyItemType.MountPointProxy:
                    case AssemblyItemModel.AssemblyItemType.BallJointNode:
                    case AssemblyItemModel.AssemblyItemType.A2BonWheelJointNode:
                    case AssemblyItemModel.AssemblyItemType.A2BonArmJointNode:
                        enableSingleSelectOnly = true;
                        break;
                    default:
                        // Other item types get the multi-select mode only when their integer value
                        // shares no bits with the mask 32780.
                        enableMultiSelectOnly = ((int)assemblyItemViewModel.AssemblyItemModel.Type & 32780) == 0;
                        break;
                }
            }
        }
        foreach (ShortcutToolBarItemViewModel shortcutToolBarItemViewModel in ToolBarButtons.Where(a => a.IsPhysicalPropertyCalculation))
        {
            // In single-select-only mode only SurfaceArea, MinimumBoundingBox and
            // AxisAlignedBoundingBox stay enabled. For example, a single SubPart selected enables
            // SurfaceArea but disables Volume. Otherwise each button follows
            // enableMultiSelectOnly.
            shortcutToolBarItemViewModel.IsEnabled = enableSingleSelectOnly ? shortcutToolBarItemViewModel.Name.Equals("SurfaceArea") || shortcutToolBarItemViewModel.Name.Equals("MinimumBoundingBox") || shortcutToolBarItemViewModel.Name.Equals("AxisAlignedBoundingBox") : enableMultiSelectOnly;
        }
    }

    public override void OnPanelContainerClose()
    {
        Visibility = Visibility.Collapsed;
    }

    public void Handle(LicenseStatusChangedMessage message)
    {
        // Raises the static notification so that IsLicensed is read again after the license
        // changes.
        OnStaticPropertyChanged(() => IsLicensed);
    }

    public void Handle(UpdateShortcutToolBarMessage message)
    {
        // A toolbar without buttons never changes visibility.
        if (ToolBarButtons.Count == 0)
            return;
        if (message.ApplyVisibilityOnStart)
        {
            // Visibility at startup comes from the model's ShowOnLoad. The explicit publish on the
            // next line still sends the anchorable message when the setter skipped it because the
            // value was unchanged.
            Visibility = shortcutToolBarModel.ShowOnLoad ? Visibility.Visible : Visibility.Collapsed;
            Events.PublishOnUIThreadAsync(new UpdateShortcutToolBarAnchorableMessage(Visibility));
        }
        else if (message.Visibility.HasValue)
            Visibility = message.Visibility.Value;
        else
            Visibility = Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
    }

    public void Handle(DisableToolBarGraphicsButtonsMessage message)
    {
        DisableToolBarGraphicsButtons = message.Disable;
    }

    /// <summary>
    /// Dispatches on the button's name, parsed into several enums in turn. The first enum that
    /// matches wins.
    /// </summary>
    public void RunButtonAction(ShortcutToolBarItemViewModel button)
    {
        if (shortcutToolBarModel.Type == ShortcutToolBarModel.ShortcutToolBarType.Graphics)
        {
            // Advanced measurements and physical properties are tried only on the Graphics
            // toolbar. A physical property is not run directly; it is published as an
            // AssemblyTreeMessage for the assembly tree to calculate.
            if (Enum.TryParse(button.Name, out ShortcutToolBarUtilities.AdvancedMeasurement advancedMeasurement))
            {
                toolBarPanelViewModel.ActivateAdvancedMeasurement(advancedMeasurement);
                return;
            }
            else if (Enum.TryParse(button.Name, out ShortcutToolBarUtilities.PhysicalProperty physicalProperty))
            {
                switch (physicalProperty)
                {
                    case ShortcutToolBarUtilities.PhysicalProperty.AxisAlignedBoundingBox:
                        Events.PublishOnUIThread(new AssemblyTreeMessage(
                            AssemblyTreeMessage.MessageType.CalculateAxisAlignedBoundingBox));
                        return;
                    case ShortcutToolBarUtilities.PhysicalProperty.CenterOfMass:
                        Events.PublishOnUIThread(new AssemblyTreeMessage(
                            AssemblyTreeMessage.MessageType.CalculateCenterOfMass));
                        return;
                    case ShortcutToolBarUtilities.PhysicalProperty.MinimumBoundingBox:
                        Events.PublishOnUIThread(new AssemblyTreeMessage(
                            AssemblyTreeMessage.MessageType.CalculateMinimumBoundingBox));
                        return;
                    case ShortcutToolBarUtilities.PhysicalProperty.SurfaceArea:
                        Events.PublishOnUIThread(
                            new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateSurfaceArea));
                        return;
                    case ShortcutToolBarUtilities.PhysicalProperty.Volume:
                        Events.PublishOnUIThread(
                            new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateVolume));
                        return;
                    case ShortcutToolBarUtilities.PhysicalProperty.Weight:
                        Events.PublishOnUIThread(
                            new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.CalculateWeight));
                        return;
                }
            }
        }
        
        // Reached by every toolbar type, and by Graphics names that matched neither enum above. A
        // name that matches none of these enums does nothing.
        if (Enum.TryParse(button.Name, out ShortcutToolBarUtilities.LinearMeasurement linearMeasurement))
            toolBarPanelViewModel.ActivateLinearMeasurement(linearMeasurement);
        else if (Enum.TryParse(button.Name, out ShortcutToolBarUtilities.AngularMeasurement angularMeasurement))
            toolBarPanelViewModel.ActivateAngularMeasurement(angularMeasurement);
        else if (Enum.TryParse(button.Name, out ShortcutToolBarUtilities.RadialMeasurement radialMeasurement))
            toolBarPanelViewModel.ActivateRadialMeasurement(radialMeasurement);
        else if (Enum.TryParse(button.Name, out ShortcutToolBarUtilities.Note note))
            toolBarPanelViewModel.ActivateNote(note);
    }
    
    public ShortcutToolBarInformationPanelViewModel(IEventAggregator events, ToolBarPanelViewModel toolBarPanelViewModel, ShortcutToolBarModel.ShortcutToolBarType toolbarType, ShortcutToolBarInformationPanelContainerViewModel toolBarInformationPanelContainer) : base(events, toolBarInformationPanelContainer)
    {
        this.toolBarPanelViewModel = toolBarPanelViewModel;

        // Filled in by ShortcutToolBarUtilities.Load and inserted into the "FailedToOpenFile"
        // resource text if loading fails.
        String message = null;

        // Load toolbar from the shared settings directory.
        if (SharedSettings.Default.SharedSettingsEnabled &&
            !string.IsNullOrEmpty(SharedSettings.Default.SharedSettingsDirectoryPath))
            shortcutToolBarModel =
                ShortcutToolBarUtilities.FindLoadToolBarModel(SharedSettings.Default.SharedSettingsDirectoryPath,
                    toolbarType);

        // The shared-settings model takes priority. The local Load runs only when sharing is off,
        // the shared path is empty, or no shared model was found.
        if (shortcutToolBarModel == null)
            if (!ShortcutToolBarUtilities.Load(toolbarType, ref message, out shortcutToolBarModel,
                    out ErrorData errorData))
            {
                var errorMessage =
                    string.Format(
                        System.Windows.Application.Current.TryFindResource("FailedToOpenFile").ToString(), message);
                // When the error has no details, the formatted text is replaced by the error's
                // message followed by the "WrongFileFormatOrMissingData" resource text.
                if (string.IsNullOrEmpty(errorData.Details))
                    errorMessage = $"{errorData.Message}{Environment.NewLine}" +
                                   $"{System.Windows.Application.Current.TryFindResource("WrongFileFormatOrMissingData")}";
                errorData = new ErrorData(errorMessage, "");
                MessageBox.Show(errorData);
                // After the error box is shown, the toolbar still opens with the default buttons
                // for this toolbar type.
                shortcutToolBarModel = ShortcutToolBarUtilities.GetDefaultShortcutToolBarViews(toolbarType);
            }

        // Add buttons
        toolBarButtons = new BindableCollection<ShortcutToolBarItemViewModel>();
        foreach (String button in shortcutToolBarModel.ShortcutToolBarButtons)
            ToolBarButtons
                .Add(new ShortcutToolBarItemViewModel(button));

        if (toolbarType == ShortcutToolBarModel.ShortcutToolBarType.Graphics)
        {
            // The Graphics toolbar requires a ToolBarPanel3DViewModel; any other panel type makes
            // this cast throw.
            selectionModel = ((ToolBarPanel3DViewModel)toolBarPanelViewModel).Document3DBrowserViewModel
                .Browser3DAssemblyViewModel
                .SelectionModel;
            selectionModel.SelectionChanged += ToolBarPanel_OnSelectionChanged;
        }

        // Runs after the buttons exist, so the initial enabled state matches whatever is already
        // selected.
        EnableDisableRequiredButtons();
    }
}
