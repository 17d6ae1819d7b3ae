/*
 * Measurement panel that attaches to the markup operator manager named in a show message and
 * exposes that manager's options, lock tool, message and hyperlink to the view. Showing first
 * clears any previous manager, then stores the new one, registers itself through
 * SetInformationPanel and becomes visible. Closing collapses the panel and detaches it. Close,
 * option and language messages arrive through the event aggregator, and the container reads
 * MeasurementDisplayNameResourceKey to build its title.
 */
using System.Linq.Expressions;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Messages;
using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Operators.Markups.Notes;
using SpinFire.UI.Graphics.Operators.Markups.Notes.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.Viewer.ViewModels.Markups;

public class MeasurementInformationPanelViewModel : InformationPanelViewModel, IMeasurementInformationPanel, IHandle<ShowMeasurementInformationPanelMessage>, IHandle, IHandle<UpdateLanguageMessage>, IHandle<UpdateMeasurementInformationPanelOptionsMessage>, IHandle<CloseMeasurementInformationPanelMessage>, IHandle<CloseMeasurementInformationPanelOnlyMessage>
{
    private HyperlinkEditViewModel _hyperlinkEditViewModel;
    private IMarkupOperatorManager _operatorManager;
    private string _message;
    /// <summary>
    /// True only while CloseInformationPanel runs; it tells OnPanelContainerClose not to stop the
    /// operator.
    /// </summary>
    private bool _closingFromMeasurementInformationPanelContainerViewModel;
    private bool _isLockToolChecked;
    /// <summary>
    /// Key from the last show message, used for the title only when no manager is attached.
    /// </summary>
    private string _lastMeasurementDisplayNameResourceKey;

    public IMarkupOperatorManager OperatorManager
    {
        get { return _operatorManager; }
        private set
        {
            if (_operatorManager != value)
            {
                _operatorManager = value;
                NotifyOfPropertyChange(() => OperatorManager);
            }
        }
    }

    public string Message
    {
        get { return _message; }
        set
        {
            if (_message != value)
            {
                _message = value;
                NotifyOfPropertyChange(() => Message);
            }
        }
    }

    public bool IsLockToolChecked
    {
        // The getter prefers the manager's nullable setting and falls back to the local field when
        // there is no manager or its value is null. The setter clears the manager's value, so the
        // local one wins afterwards. For example, a manager reporting true that is then set to
        // false leaves the getter returning false.
        get { return OperatorManager?.IsLockToolEnabled ?? _isLockToolChecked; }
        set
        {
            if (OperatorManager != null && OperatorManager.IsLockToolEnabled != null)
            {
                OperatorManager.IsLockToolEnabled = null;
            }

            _isLockToolChecked = value;
        }
    }

    public string Hyperlink
    {
        // Delegates to HyperlinkEditViewModel, which the constructor creates, so the panel holds
        // no hyperlink of its own.
        get { return HyperlinkEditViewModel.Hyperlink; }
        set
        {
            HyperlinkEditViewModel.Hyperlink = value;
            NotifyOfPropertyChange(() => Hyperlink);
        }
    }

    public virtual string MeasurementDisplayNameResourceKey => OperatorManager == null ? _lastMeasurementDisplayNameResourceKey : OperatorManager.MeasurementDisplayNameResourceKey;

    public MarkupOperatorOptions Options => OperatorManager?.Options;

    public bool ShowOptions => OperatorManager != null && OperatorManager.ShowOptions;

    /// <summary>
    /// Uses exact type checks, so a subclass of these note option types does not show the
    /// coordinate options.
    /// </summary>
    public bool ShowCoordinateOptions => Options != null && (Options.GetType() == typeof(Surface3DNoteOperatorOptions) || Options.GetType() == typeof(NoteOperator3DOptions) || Options.GetType() == typeof(NoteOperator2DOptions) || Options.GetType() == typeof(NoteOperator2DFor3DModelOptions) || Options.GetType() == typeof(NoteOperator2DFor2DModelOptions));


    public bool IsLockToolVisible => OperatorManager != null && OperatorManager.IsLockToolVisible;

    public HyperlinkEditViewModel HyperlinkEditViewModel
    {
        get { return _hyperlinkEditViewModel; }
        set
        {
            _hyperlinkEditViewModel = value;
            NotifyOfPropertyChange(() => HyperlinkEditViewModel);
        }
    }

    public void Stop()
    {
        OperatorManager?.Stop();
    }

    private void ClearAll()
    {
        if (OperatorManager != null)
        {
            // Detaches the panel from the manager before dropping the reference; the three notices
            // are raised while the old manager is still set.
            OperatorManager.SetInformationPanel(null);
            NotifyOfPropertyChange(() => ShowOptions);
            NotifyOfPropertyChange(() => Options);
            NotifyOfPropertyChange(() => IsLockToolVisible);
            OperatorManager = null;
        }

        _message = null;
        Hyperlink = null;
    }

    protected void ShowInformationMessage(string message)
    {
        NotifyOfPropertyChange(() => ShowOptions);
        Message = message;
    }

    protected void CloseInformationPanel()
    {
        _closingFromMeasurementInformationPanelContainerViewModel = true;
        Visibility = Visibility.Collapsed;
        ClearAll();
        _closingFromMeasurementInformationPanelContainerViewModel = false;
    }

    void IMeasurementInformationPanel.ShowInformationMessage(string message)
    {
        ShowInformationMessage(message);
    }

    void IMeasurementInformationPanel.CloseInformationPanel()
    {
        // Honoured only when the manager does not lock the panel. This path expects a manager to
        // be attached, since OperatorManager is read without a null check.
        if (!OperatorManager.LockInformationPanel)
        {
            CloseInformationPanel();
        }
    }

    public override void OnPanelContainerClose()
    {
        // A close started by the container stops the operator; one started here through
        // CloseInformationPanel does not.
        if (!_closingFromMeasurementInformationPanelContainerViewModel)
        {
            Stop();
        }
    }

    public void Handle(ShowMeasurementInformationPanelMessage message)
    {
        // After ClearAll, OperatorManager is null, so the block below runs exactly when the
        // message carries a manager. Message is set only there and otherwise stays cleared.
        ClearAll();

        if (!string.IsNullOrEmpty(message.DisplayNameResourceKey))
        {
            _lastMeasurementDisplayNameResourceKey = message.DisplayNameResourceKey;
            // The container compares keys only while this panel is visible, so these calls rebuild
            // the title only if the panel is already showing; Visibility is set at the end.
            _informationPanelContainer.UpdateDisplayName();
        }

        if (OperatorManager != message.MarkupOperatorManager)
        {
            OperatorManager = message.MarkupOperatorManager;
            _informationPanelContainer.UpdateDisplayName();
            OperatorManager.SetInformationPanel(this);
            Message = message.InformationMessage;
        }

        // Refreshes every manager-derived binding once the new manager is in place, whichever
        // branch ran.
        NotifyOfPropertyChange(() => Options);
        NotifyOfPropertyChange(() => ShowOptions);
        NotifyOfPropertyChange(() => IsLockToolChecked);
        NotifyOfPropertyChange(() => IsLockToolVisible);
        Visibility = Visibility.Visible;
    }

    public void Handle(CloseMeasurementInformationPanelMessage message)
    {
        CloseInformationPanel();
    }

    public void Handle(CloseMeasurementInformationPanelOnlyMessage message)
    {
        CloseInformationPanel();
    }

    public void Handle(UpdateMeasurementInformationPanelOptionsMessage message)
    {
        NotifyOfPropertyChange(() => Options);
    }

    public void Handle(UpdateLanguageMessage message)
    {
        // Forces a title rebuild so resource lookups use the new language, and re-raises Message
        // for the view.
        _informationPanelContainer?.UpdateDisplayName(forceUpdate: true);
        NotifyOfPropertyChange(() => Message);
    }

    public MeasurementInformationPanelViewModel(IWindowManager windowManager, IEventAggregator events, DocumentBrowserViewModel documentBrowserViewModel, MeasurementInformationPanelContainerViewModel measurementInformationPanelContainer)
        : base(events, measurementInformationPanelContainer)
    {
        _hyperlinkEditViewModel = new HyperlinkEditViewModel(windowManager, events, documentBrowserViewModel, this);
    }
}
