/*
 * Holds the main toolbar's state and turns toolbar actions into MainToolBarPanelMessage
 * publications on the shared event aggregator. The constructor builds an UndoRedoViewModel on the
 * same aggregator and workspace, then subscribes this instance. Document messages set
 * HasActiveDocument and HasActive3DDocument, and every handler but the license one then asks the
 * undo/redo view model to refresh. License state is read live from the license manager on each
 * access, so a license change must raise notifications for bindings to re-read it. Print remembers
 * the last explicit print choice so that a later "Selected" request repeats it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Messages;
using SpinFire.Workspace.ViewModels;

namespace SpinFire.ViewModels
{
  [Export(typeof(MainToolBarPanelViewModel))]
  public class MainToolBarPanelViewModel :
      PropertyChangedBase,
      IHandle<LicenseStatusChangedMessage>,
      IHandle<SelectedDocumentMessage>,
      IHandle<OpenedFileMessage>,
      IHandle<ClosedActiveDocumentMessage>,
      IHandle<ActivatedDocumentMessage>
  {
    private readonly IEventAggregator eventAggregator;

    public MainToolBarPanelViewModel(IEventAggregator events,
                                     WorkspaceViewModel workspaceViewModel)
    {
      eventAggregator = events;

      UndoRedoViewModel = new UndoRedoViewModel(events,workspaceViewModel);

      // Subscribing only after UndoRedoViewModel is assigned means no handler that calls it can
      // run while it is still null.
      eventAggregator.Subscribe(this);
    }

    /// <summary>
    /// Change event for the static IsLicensed; it is raised with a null sender because a static
    /// property belongs to no instance.
    /// </summary>
    public static event PropertyChangedEventHandler StaticPropertyChanged;

    private static void NotifyOfStaticPropertyChange<T>(
        System.Linq.Expressions.Expression<Func<T>> property)
    {
      var e = PropertyUtilities.ToPropertyChangedEventArgs(property);

      // With no subscribers the event is null and nothing is raised.
      if (StaticPropertyChanged != null)
        StaticPropertyChanged(null, e);
    }

    private bool hasActiveDocument;

    private bool hasActive3DDocument;

    private ApplicationProperties.ScreenMode screenMode;

    /// <summary>
    /// Not cached: every read asks the license manager again, which is why the license handler must
    /// raise a change for this property.
    /// </summary>
    public static bool IsLicensed
    {
      get { return SpinFire.License.LicenseManager.IsLicensed(); }
    }

    public bool ShowOnlyGraphics
    {
      get { return screenMode == ApplicationProperties.ScreenMode.OnlyGraphics; }
    }

    public bool HasActiveDocument
    {
      get { return hasActiveDocument; }

      set
      {
        hasActiveDocument = value;
        NotifyOfPropertyChange(() => HasActiveDocument);

        // IsLicensedHasActiveDocument is derived from this flag, so it is notified too; both fire
        // on every assignment, even when the value is unchanged.
        NotifyOfPropertyChange(() => IsLicensedHasActiveDocument);
      }
    }

    public bool HasActive3DDocument
    {
      get { return hasActive3DDocument; }

      set
      {
        hasActive3DDocument = value;
        NotifyOfPropertyChange(() => HasActive3DDocument);
      }
    }

    /// <summary>
    /// True only when both hold; for example, licensed with no open document gives false.
    /// </summary>
    public bool IsLicensedHasActiveDocument
    {
      get { return HasActiveDocument && IsLicensed; }
    }

    public ApplicationProperties.ScreenMode CurrentScreenMode
    {
      get { return screenMode; }

      set
      {
        // Returning early skips redundant notifications; IsNormalScreen and ShowOnlyGraphics both
        // derive from screenMode, and a mode that is neither Normal nor OnlyGraphics makes both
        // false.
        if (screenMode == value) return;
        screenMode = value;
        NotifyOfPropertyChange(() => IsNormalScreen);
        NotifyOfPropertyChange(() => ShowOnlyGraphics);

        NotifyOfPropertyChange(() => CurrentScreenMode);
      }
    }

    public bool IsNormalScreen
    {
      get { return screenMode == ApplicationProperties.ScreenMode.Normal; }
    }

    public UndoRedoViewModel UndoRedoViewModel { get; private set; }

    #region IHandle<LicenseStatusChangedMessage> Members

    public void Handle(LicenseStatusChangedMessage message)
    {
      NotifyOfStaticPropertyChange(() => IsLicensed);
      // The combined flag depends on the license, so it must refresh alongside IsLicensed.
      NotifyOfPropertyChange(() => IsLicensedHasActiveDocument);
    }

    #endregion

    #region IHandle<ClosedActiveDocumentMessage> Members

    public void Handle(ClosedActiveDocumentMessage message)
    {
      // Closing the active document clears both flags, leaving no active 2D or 3D document.
      HasActiveDocument = false;
      HasActive3DDocument = false;

      UndoRedoViewModel.NotifyOfSelectedItemChanged();
    }

    #endregion

    #region IHandle<OpenedFileMessage> Members

    public void Handle(OpenedFileMessage message)
    {
      // Only the general flag is set here; the 3D flag changes only through
      // ActivatedDocumentMessage or a close.
      HasActiveDocument = true;

      UndoRedoViewModel.NotifyOfSelectedItemChanged();
    }

    #endregion

    #region IHandle<SelectedDocumentMessage> Members

    public void Handle(SelectedDocumentMessage message)
    {
      // A selected document counts as active only if it has finished loading.
      HasActiveDocument = message.IsLoaded;

      UndoRedoViewModel.NotifyOfSelectedItemChanged();
    }

    #endregion

    #region IHandle<ActivatedDocumentMessage> Members

    public void Handle(ActivatedDocumentMessage message)
    {
      // A null message is tolerated: the 3D flag is left alone but the undo/redo refresh still
      // runs.
      if (message != null)
      {
        // When Update3DStatus is false the previous 3D flag is kept.
        if (message.Update3DStatus)
          HasActive3DDocument = message.Is3DDocument;
      }

      UndoRedoViewModel.NotifyOfSelectedItemChanged();
    }

    #endregion

    /// <summary>
    /// Keeps the toolbar and the undo/redo view model in the same mode; the undo/redo side is
    /// assigned even when CurrentScreenMode ignores an unchanged value.
    /// </summary>
    public void UpdateScreenMode(ApplicationProperties.ScreenMode mode)
    {
      CurrentScreenMode = mode;

      UndoRedoViewModel.ScreenMode = mode;
    }

    public void New2DDocument()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.New2DDocument));
    }

    public void New3DDocument()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.New3DDocument));
    }

    public void OpenFileDefault()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.OpenFile));
    }

    /// <summary>
    /// Maps each performance preset to its message kind; a preset value outside the four listed
    /// falls back to a plain OpenFile request.
    /// </summary>
    public void OpenWithPreset(OpenFileMessage.PerformanceMode presetMode)
    {
      MainToolBarPanelMessage.MessageType messageType;

      switch (presetMode)
      {
        case OpenFileMessage.PerformanceMode.Low:
          messageType = MainToolBarPanelMessage.MessageType.OpenFileWithLowPreset;
          break;
        case OpenFileMessage.PerformanceMode.Balanced:
          messageType = MainToolBarPanelMessage.MessageType.OpenFileWithBalancedPreset;
          break;
        case OpenFileMessage.PerformanceMode.High:
          messageType = MainToolBarPanelMessage.MessageType.OpenFileWithHighPreset;
          break;
        case OpenFileMessage.PerformanceMode.Highest:
          messageType = MainToolBarPanelMessage.MessageType.OpenFileWithHighestPreset;
          break;
        default:
          messageType = MainToolBarPanelMessage.MessageType.OpenFile;
          break;

      }

      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(messageType));
    }

    public void LoadOnlyAssemblyTree()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.LoadOnlyAssemblyTree));
    }

    public void ImportDialog()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.ImportDialog));
    }

    public void SaveFile()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.SaveFile));
    }

    public void EmailDocument()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.EmailDocument));
    }

    public void PrintDocument()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.PrintDocument));
    }

    public void PrintRegion()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.PrintRegion));
    }

    public enum PrintOperation { Selected, Document, Region };

    /// <summary>
    /// Last explicit print choice, starting as Document; it is only ever replaced by a non-Selected
    /// operation.
    /// </summary>
    private PrintOperation printOperation = PrintOperation.Document;

    /// <summary>
    /// Selected reuses the stored choice without changing it; e.g. Print(Region) stores Region and
    /// prints the region, and a later Print(Selected) prints the region again. Any other operation
    /// is stored first, then printed.
    /// </summary>
    public void Print(PrintOperation operation)
    {
      switch (operation)
      {
        case PrintOperation.Selected:
          switch (printOperation)
          {
            case PrintOperation.Document:
              PrintDocument();
              break;
            case PrintOperation.Region:
              PrintRegion();
              break;
          }
          break;
        default:
          printOperation = operation;

          switch (printOperation)
          {
            case PrintOperation.Document:
              PrintDocument();
              break;
            case PrintOperation.Region:
              PrintRegion();
              break;
          }
          break;
      }
    }

    public void NewSnapshot()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.NewSnapshot));
    }

    public void TakeSnapshot()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.TakeSnapshot));
    }

    public void InsertSnapshot()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.InsertSnapshot));
    }

    public void Help()
    {
      eventAggregator.PublishOnUIThread(new MainToolBarPanelMessage(MainToolBarPanelMessage.MessageType.Help));
    }
  }
}
