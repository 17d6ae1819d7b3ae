/*
 * Drives an exploded-assembly dialog that pushes selected assembly items apart by a percentage,
 * along a direction, around an axis or out from a point, measured in an active relative coordinate
 * system. OpenExplodedSystemDialog gathers the coordinate systems, records which one was active,
 * opens one aggregate transaction and computes the starting transform. Each ExplodePercentage
 * change asks ExplodedModel for per-item offsets and applies them through one reusable move
 * transaction per item. OnClosing commits the aggregate to the graphics model and restores the
 * original coordinate system, while CancelMeasurement undoes it. Picking a new origin or direction
 * goes through SelectCoordinateSystem and the pick-operator callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Transactions;
using SpinFire.Controls.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Transactions;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Viewer.ViewModels.UserViews;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;
using Forms = System.Windows.Forms;

namespace SpinFire.Viewer.ViewModels
{
  #region ExplodedAssemblyViewModel

  public class ExplodedAssemblyViewModel : AssemblyItemSelectionWindowViewModel,
    IPickOperatorEventHandler,
    IHandle<ActiveCoordinateSystemChangedMessage>,
    IHandle<UpdateLanguageMessage>
  {
    #region Private Fields

    private readonly ExplodedModel _explodedModel;
    private readonly UserViewGroupViewModel _userViewGroupViewModel;
    /// <summary>
    /// Holds one move transaction per item, so repeated percentage changes update that item's move
    /// in place instead of stacking new ones; Reset empties it.
    /// </summary>
    private readonly Dictionary<AssemblyItemModel, ItemMovedTransaction> _transactionsByItem;

    private SelectionMode _selectMode;
    private Visibility _visibility;
    private Visibility _axisSelectionActive;
    private AssemblyPartSelectionBoxViewModel _selectionGroup;
    private RelativeCoordinateSystemViewModel _activeCoordinateSystemViewModel;
    /// <summary>
    /// The coordinate system that was active when the dialog opened; OnClosing activates it again.
    /// </summary>
    private RelativeCoordinateSystemViewModel _sourceCoordinateSystemViewModel;
    private int _explodePercentage;
    private CoordinateSystemModel _coordinateSystemModel;
    private bool _isSelectionDirectionChecked;
    /// <summary>
    /// Resource key set as a side effect of reading SelectionType, and used by OnPick to name a
    /// newly picked coordinate system.
    /// </summary>
    private string _selectionType;
    /// <summary>
    /// Aggregate of every item move in one dialog session; created on open, and null again after it
    /// is committed in OnClosing or undone in CancelMeasurement.
    /// </summary>
    private AggregateGraphicsTransaction _transaction;
    private readonly BindableCollection<RelativeCoordinateSystemViewModel> _relativeCoordinateSystemViewModels;

    private Dictionary<Axis, string> _axisNamesByAxisType;

    #endregion Private Fields

    #region Private Properties

    /// <summary>
    /// Rebuilt on every read: in AllParts mode the scene is walked through GetList, otherwise it is
    /// a snapshot of the selection box's items.
    /// </summary>
    private List<AssemblyItemModel> SelectedAssemblyItems
    {
      get
      {
        if (CurrentSelectionMode == SelectionMode.AllParts)
        {
          var items = new List<AssemblyItemModel>();

          GetList(_interactive3DCanvas.Graphics3DModel.Scene, CurrentSelectionMode, ref items);

          return items;
        }
        else
        {
          return SelectionGroup.SelectedItems.ToList();
        }
      }
    }

    #endregion Private Properties

    #region Public Properties

    public int ExplodePercentage
    {
      get
      {
        return _explodePercentage;
      }

      set
      {
        if (_explodePercentage == value)
        {
          return;
        }

        // All item moves run inside both Transaction wrappers, and the canvas is redrawn once
        // afterwards rather than once per item.
        ObservableCache.Transaction(
          () =>
          {
            SegmentStateStyle.StyleChanged.Transaction(
              () =>
              {
                // Offsets are computed for the new value before the field is stored. Because of
                // the equality check above, assigning the current value does nothing, which OnPick
                // works around.
                foreach (var assemblyItemModel in SelectedAssemblyItems)
                {
                  float xOffset;
                  float yOffset;
                  float zOffset;

                  _explodedModel.GetOffsets(value, assemblyItemModel, out xOffset, out yOffset, out zOffset);

                  ApplyTransformationToItem(assemblyItemModel, xOffset, yOffset, zOffset);
                }
              });
          });

        _interactive3DCanvas.Graphics3DModel.UpdateCanvas();

        _explodePercentage = value;

        NotifyOfPropertyChange(() => ExplodePercentage);
      }
    }

    public BindableCollection<RelativeCoordinateSystemViewModel> RelativeCoordinateSystemViewModels
    {
      get { return _relativeCoordinateSystemViewModels; }
    }

    public Dictionary<Axis, string> AxisNamesByAxisType
    {
      get { return _axisNamesByAxisType; }
      private set { _axisNamesByAxisType = value; }
    }

    public RelativeCoordinateSystemViewModel ActiveCoordinateSystem
    {
      get { return _activeCoordinateSystemViewModel; }
      set
      {
        // Null and the already active system are ignored. Any real change reactivates that model
        // and recomputes the starting transform, so later offsets are measured in the new system.
        if (value != null && _activeCoordinateSystemViewModel != value)
        {
          _activeCoordinateSystemViewModel = value;

          _activeCoordinateSystemViewModel.CoordinateSystemModel.Activate();

          NotifyOfPropertyChange(() => ActiveCoordinateSystem);

          CalculateInitialTransform();
        }
      }
    }

    public ExplodedModel.ExplodeType SelectedExplodeType
    {
      get { return _explodedModel.SelectedExplodeType; }
      set
      {
        // Spherical explosion works from a point of origin and needs no axis, so the axis chooser
        // is hidden only for that type.
        AxisSelectionActive = value != ExplodedModel.ExplodeType.Spherical
          ? Visibility.Visible
          : Visibility.Hidden;

        _explodedModel.SelectedExplodeType = value;

        // The prompt label depends on the type, so SelectionType is re-notified. The type itself
        // is not, because its value lives in ExplodedModel.
        NotifyOfPropertyChange(() => SelectionType);

        Reset();
      }
    }

    public string SelectionType
    {
      get
      {
        // Besides returning the localized prompt, each named case records the matching resource
        // key in _selectionType. The default case leaves the key unchanged.
        switch (SelectedExplodeType)
        {
          case ExplodedModel.ExplodeType.Linear:
            {
                _selectionType = "SelectedDirection";

                return Application.Current.TryFindResource("SelectDirection").ToString();
            }
          case ExplodedModel.ExplodeType.Radial:
            {
                _selectionType = "SelectedAxis";

                return Application.Current.TryFindResource("SelectAxis").ToString();
            }
          case ExplodedModel.ExplodeType.Spherical:
            {
              _selectionType = "SelectedPointOfOrigin";

              return Application.Current.TryFindResource("SelectPointOfOrigin").ToString();
            }
          default:
            return Application.Current.TryFindResource("SelectDirection").ToString();
        }
      }
    }

    public Axis SelectedAxis
    {
      get { return _explodedModel.SelectedAxis; }
      set
      {
        _explodedModel.SelectedAxis = value;

        Reset();
      }
    }

    public bool IsSelectionDirectionChecked
    {
      get { return _isSelectionDirectionChecked; }
      set
      {
        if (_isSelectionDirectionChecked != value)
        {
          _isSelectionDirectionChecked = value;

          NotifyOfPropertyChange(() => IsSelectionDirectionChecked);
        }
      }
    }

    public Visibility Visibility
    {
      get { return _visibility; }
      set
      {
        if (_visibility != value)
        {
          _visibility = value;

          NotifyOfPropertyChange(() => Visibility);
        }
      }
    }

    public Visibility AxisSelectionActive
    {
      get { return _axisSelectionActive; }
      set
      {
        if (_axisSelectionActive != value)
        {
          _axisSelectionActive = value;

          NotifyOfPropertyChange(() => AxisSelectionActive);
        }
      }
    }

    public SelectionMode CurrentSelectionMode
    {
      get { return _selectMode; }
      set
      {
        if (_selectMode == value)
        {
          return;
        }

        _selectMode = value;

        // The custom selection panel is shown, and the selection box accepts picks, only in Custom
        // mode. Any mode change resets the explosion.
        Visibility = value == SelectionMode.Custom ? Visibility.Visible : Visibility.Collapsed;

        SelectionGroup.SelectionEnabled = CurrentSelectionMode == SelectionMode.Custom;

        NotifyOfPropertyChange(() => CurrentSelectionMode);

        Reset();
      }
    }

    public AssemblyPartSelectionBoxViewModel SelectionGroup
    {
      get { return _selectionGroup; }
      set
      {
        _selectionGroup = value;

        NotifyOfPropertyChange(() => SelectionGroup);
      }
    }

    #endregion Public Properties

    #region Private Methods

    private void UpdateAxisNames()
    {
      // A new dictionary instance is assigned so bindings pick up the relabelled axes.
      // SelectedAxis is re-notified so its displayed name refreshes too.
      AxisNamesByAxisType = new Dictionary<Axis, string>
      {
        {Axis.XAxis, Application.Current.TryFindResource("XAxis").ToString()},
        {Axis.YAxis, Application.Current.TryFindResource("YAxis").ToString()},
        {Axis.ZAxis, Application.Current.TryFindResource("ZAxis").ToString()},
      };

      NotifyOfPropertyChange(() => AxisNamesByAxisType);
      NotifyOfPropertyChange(() => SelectedAxis);
    }

    private void UpdateRelativeCoordinateSystems()
    {
      RelativeCoordinateSystemViewModels.Clear();

      // Wraps each coordinate-system markup in the document, dropping and rebuilding all wrappers
      // rather than syncing them.
      RelativeCoordinateSystemViewModels.AddRange(_interactive3DCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels.Select(
        a => new RelativeCoordinateSystemViewModel((CoordinateSystemModel)a)));
    }

    private void SetActiveSystemFromModel()
    {
      // Takes the first system whose model is active. When none is active, the current
      // ActiveCoordinateSystem is kept.
      var activeSystemModel = RelativeCoordinateSystemViewModels.FirstOrDefault(a => a.CoordinateSystemModel.IsActive);

      if (activeSystemModel != null)
      {
        ActiveCoordinateSystem = activeSystemModel;
      }
    }

    private void CalculateInitialTransform()
    {
      // Needs ActiveCoordinateSystem to be non-null, because its modelling matrix is the frame in
      // which the initial state of the selected items is captured.
      _explodedModel.CalculateInitial(SelectedAssemblyItems, ActiveCoordinateSystem.CoordinateSystemModel.GetModellingMatrixElements());
    }

    private void ApplyTransformationToItem(AssemblyItemModel item, float x, float y, float z)
    {
      ItemMovedTransaction _;

      // On first use, the item's transaction is created, applied, added to the session aggregate
      // and remembered. This needs _transaction to exist, which holds only between
      // OpenExplodedSystemDialog and closing or cancelling. Later calls reapply it with the new
      // offsets.
      _transactionsByItem.TryGetValue(item, out _);

      if (_ != null)
      {
        _.UpdateAndApply(x, y, z);
      }
      else
      {
        _ = new ItemMovedTransaction(item, x, y, z);

        _.Apply();
        _transaction.Push(_);
        _transactionsByItem.Add(item, _);
      }
    }

    private void UpdateInvisibleState(object sender, AssemblyItemModel item)
    {
      SelectionGroup.UpdateInvisibleStateForAssemblyItem(sender, item);
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Re-reads every localized string the dialog shows: title, selection box name, prompt,
    /// coordinate-system list and axis names. The active system is picked again after the list is
    /// rebuilt.
    /// </summary>
    public void Handle(UpdateLanguageMessage message)
    {
      DisplayName = Application.Current.TryFindResource("ExplodedAssembly").ToString();
      UpdateInvisibleState(null, null);

      SelectionGroup.NotifyOfPropertyChange(() => SelectionGroup.Name);
      NotifyOfPropertyChange(() => SelectionType);

      UpdateRelativeCoordinateSystems();
      SetActiveSystemFromModel();

      UpdateAxisNames();
    }

    /// <summary>
    /// A changed part selection changes what the initial transform covers, so it is recomputed for
    /// the new item set.
    /// </summary>
    public override void SelectionBoxUpdated()
    {
      _explodedModel.CalculateInitial(SelectedAssemblyItems, ActiveCoordinateSystem.CoordinateSystemModel.GetModellingMatrixElements());
    }

    public void SelectCoordinateSystem()
    {
      // Linear and Radial need both a point and a direction, so they pick a vertex with its
      // surface normal, and the new system goes into the document's coordinate systems. Spherical
      // needs only a point, and its system is created in a fresh CoordinateSystemsModel. The
      // result arrives in OnPick.
      switch (_explodedModel.SelectedExplodeType)
      {
        case ExplodedModel.ExplodeType.Linear:
        case ExplodedModel.ExplodeType.Radial:
          {
            _coordinateSystemModel = CoordinateSystemModel.Create(_interactive3DCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel);

            _coordinateSystemModel.ChangingAxis = SelectedAxis;

            _interactive3DCanvas.PickVertexAndNormalOnSurface(this, _coordinateSystemModel);

            break;
          }
        case ExplodedModel.ExplodeType.Spherical:
          {
            _coordinateSystemModel = CoordinateSystemModel.Create(new CoordinateSystemsModel(_interactive3DCanvas.Graphics3DModel));

            _coordinateSystemModel.ChangingAxis = SelectedAxis;

            _interactive3DCanvas.PickVertex(this, _coordinateSystemModel);

            break;
          }
        default:
          break;
      }
    }

    public void CancelMeasurement()
    {
      // The moves are undone only when Close reports success. The field is then cleared so a later
      // OnClosing does not push the undone aggregate.
      if (_transaction != null && _transaction.Close())
      {
        _transaction.Undo();

        _transaction = null;
      }

      TryClose();
    }

    public void Reset()
    {
      _transactionsByItem.Clear();
      _explodePercentage = 0;

      NotifyOfPropertyChange(() => ExplodePercentage);

      CalculateInitialTransform();
    }

    public void CreateNewView()
    {
      _userViewGroupViewModel.NewUserView(Application.Current.TryFindResource("ExplodedAssembly").ToString());
    }

    public override void TryClose(bool? dialogResult = null)
    {
      // Setting AllParts triggers Reset when the mode was different, and the custom selection is
      // cleared before the window closes.
      CurrentSelectionMode = SelectionMode.AllParts;

      SelectionGroup.Clear();

      base.TryClose(dialogResult);
    }

    public void OnClosing()
    {
      // Commits the session: the closed aggregate becomes one entry on the graphics model, so the
      // whole explosion is handled as one transaction.
      if (_transaction != null && _transaction.Close())
      {
        _interactive3DCanvas.Graphics3DModel.Push(_transaction);

        _transaction = null;
      }

      _transactionsByItem.Clear();

      _sourceCoordinateSystemViewModel.CoordinateSystemModel.Activate();

      // Assigned to the field directly, skipping the setter's initial-transform recalculation; the
      // model was already activated on the line above.
      _activeCoordinateSystemViewModel = _sourceCoordinateSystemViewModel;

      CurrentSelectionMode = SelectionMode.AllParts;

      _selectionGroup.Clear();
    }

    public void OpenExplodedSystemDialog(IWindowManager windowManager)
    {
      // The order matters. The list is rebuilt and the active system found before it is saved as
      // the source. The aggregate transaction exists before ExplodePercentage is set, because any
      // non-zero change would push item moves into it.
      UpdateRelativeCoordinateSystems();
      SetActiveSystemFromModel();

      UpdateAxisNames();

      _sourceCoordinateSystemViewModel = ActiveCoordinateSystem;

      _transaction = new AggregateGraphicsTransaction(_interactive3DCanvas.Graphics3DModel, TransactionType.ExplodedAssembly);

      CalculateInitialTransform();

      DisplayName = Application.Current.TryFindResource("ExplodedAssembly").ToString();

      // Returns the slider to zero. If it was already zero, the setter exits early and nothing is
      // moved.
      ExplodePercentage = 0;

      windowManager.ShowWindow(this);
    }

    public void OnDragStarted()
    {
      // While the slider is dragged, the model is marked non-static and any section-cut geometry
      // is flushed. OnDragCompleted rebuilds both and marks the model static again.
      _interactive3DCanvas.Graphics3DModel.SetStaticModel(false);

      if (_interactive3DCanvas.Graphics3DModel.SectionCutModel.IsEnabled)
      {
        _interactive3DCanvas.Graphics3DModel.SectionCutModel.SectionCutGraphicsModel.FlushCutGeometry();
      }
    }

    public void OnDragCompleted()
    {
      ExplodedModel.UpdateGraphics(_interactive3DCanvas.Graphics3DModel, SelectedAssemblyItems);

      if (_interactive3DCanvas.Graphics3DModel.SectionCutModel.IsEnabled)
      {
        _interactive3DCanvas.Graphics3DModel.SectionCutModel.UpdateSectionCutGraphics(true, true);
      }

      _interactive3DCanvas.Graphics3DModel.SetStaticModel(true);
    }

    #endregion Public Methods

    #region Protected Methods

    protected override void OnViewLoaded(object view)
    {
      base.OnViewLoaded(view);

      // Move window to the top left of the main window
      // Set the start position to manual so our window gets set in the desired place,
      // Avoid start position being overridden by the main window positioning.
      var window = view as Window;

      if (window != null)
      {
        window.WindowStartupLocation = WindowStartupLocation.Manual;

        Forms.Screen _;

        WindowsUtilities.MoveWindowToLeftTopPosition(window, Application.Current.MainWindow, out _);
      }
    }

    protected void OnActivate(PickOperator3DBase pickOperator)
    {
      // Written to the field directly, with an explicit notification, so the toggle shows checked
      // while a pick operator is running.
      _isSelectionDirectionChecked = true;

      NotifyOfPropertyChange(() => IsSelectionDirectionChecked);
    }

    protected override void OnActivate()
    {
      base.OnActivate();

      // Paired with the unsubscribe in OnDeactivate, which only happens on close, so a plain
      // deactivation keeps the handler attached; removing it first keeps it attached once.
      _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem -= UpdateInvisibleState;
      _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem += UpdateInvisibleState;
    }

    protected override void OnDeactivate(bool close)
    {
      if (close)
      {
        _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem -= UpdateInvisibleState;
      }

      base.OnDeactivate(close);
    }

    protected void OnDeactivate(PickOperator3DBase pickOperator)
    {
      _isSelectionDirectionChecked = false;

      // Drops the pending coordinate system, so a pick only completes while its operator is
      // active.
      _coordinateSystemModel = null;

      NotifyOfPropertyChange(() => IsSelectionDirectionChecked);
    }

    protected void OnPick()
    {
      // Named from the localized text for the key that SelectionType last recorded, then made
      // unique among existing systems.
      _coordinateSystemModel.Name = CoordinateSystemModel.GetUniqueName(_coordinateSystemModel, Application.Current.TryFindResource(_selectionType).ToString());

      _coordinateSystemModel.CreateCoordinateSystemGraphicsModel(1);

      _events.PublishOnUIThread(new IncludeMarkupToViewsMessage(_coordinateSystemModel));

      _userViewGroupViewModel
        .Browser3DViewsViewModel.Document3DBrowserViewModel
        .Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel
        .AddCoordinateSystem(_coordinateSystemModel, true);

      // The new system is added to the dialog's own list before the active system is looked up
      // again.
      _relativeCoordinateSystemViewModels.Add(new RelativeCoordinateSystemViewModel(_coordinateSystemModel));

      SetActiveSystemFromModel();

      CalculateInitialTransform();

      var percentage = _explodePercentage;

      // Zeroing the field first defeats the setter's equality check. For example, at 40 the field
      // becomes 0, then assigning 40 recomputes every offset from the new initial transform. At 0
      // nothing is reapplied.
      _explodePercentage = 0;

      ExplodePercentage = percentage;
    }

    #endregion Protected Methods

    #region Explicit Implementations

    void IPickOperatorEventHandler.OnActivate(PickOperator3DBase a) { OnActivate(a); }

    void IPickOperatorEventHandler.OnDeactivate(PickOperator3DBase a) { OnDeactivate(a); }

    void IPickOperatorEventHandler.OnPick() { OnPick(); }

    public void Handle(ActiveCoordinateSystemChangedMessage message)
    {
      SetActiveSystemFromModel();
    }

    #endregion Explicit Implementations

    #region Constructor

    public ExplodedAssemblyViewModel(IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
      : base(events, document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas)
    {
      // Axis names are filled before anything else, so bindings to AxisNamesByAxisType are never
      // null.
      UpdateAxisNames();

      _relativeCoordinateSystemViewModels = new BindableCollection<RelativeCoordinateSystemViewModel>();

      SelectionGroup = new AssemblyPartSelectionBoxViewModel(this, ExplodedAssemblyViewModel.FilterAssemblyItems, events, document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas, "SelectParts");

      Visibility = Visibility.Collapsed;

      _userViewGroupViewModel = document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel;

      _explodedModel = new ExplodedModel();

      _transactionsByItem = new Dictionary<AssemblyItemModel, ItemMovedTransaction>();

      // Starts hidden, and is shown once an explode type other than Spherical is selected.
      AxisSelectionActive = Visibility.Hidden;
    }
    internal static bool FilterAssemblyItems(AssemblyItemModel a)
    {
      // Accepts user items, parts, assemblies made only of solids, and items for which
      // AreThisAndSiblingsOfEqualType holds for Submesh. Because && binds tighter than ||,
      // ContainsSolidsOnly applies only to the Assembly case.
      return a.Type == AssemblyItemModel.AssemblyItemType.User ||
             a.Type == AssemblyItemModel.AssemblyItemType.Assembly && a.ContainsSolidsOnly ||
             a.Type == AssemblyItemModel.AssemblyItemType.Part ||
             a.AreThisAndSiblingsOfEqualType(AssemblyItemModel.AssemblyItemType.Submesh);
    }
    #endregion Constructor
  }

  #endregion ExplodedAssemblyViewModel
}
