using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.ViewModels.Markups;
using static SpinFire.UI.Graphics.Utilities.CoordinateUtilities;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Base of the position and orientation pickers of a pick dialog. It starts the canvas pick
    /// operator for one of its targets and reports the pick to its parent, whose reference
    /// coordinate system it shows its values in.
    /// </summary>
    public abstract class PickViewModel : Screen, IPickWithWaitOperatorEventHandler
    {
        protected readonly Interactive3DCanvas _interactive3DCanvas;
        private readonly IPickParentViewModel _pickParentViewModel;
        private readonly PickTargetObject[] _pickTargetObjects;
        private bool _hasPendingChanges;

        /// <summary>
        /// The object the pick operator writes the picked geometry to.
        /// </summary>
        public object PickOperatorTarget { get; set; }

        /// <summary>
        /// The pick targets offered, each with its display text.
        /// </summary>
        public Dictionary<PickTargetObject, string> PickTargetObjects { get; private set; }

        public RelativeCoordinateSystemViewModel RelativeTo => _pickParentViewModel.RelativeTo;

        public bool IsAllowedToMakeChanges => _pickParentViewModel.IsAllowedToMakeChanges;

        /// <summary>Reset while a pick runs; set once it has picked or ended.</summary>
        public ManualResetEvent PickItemManualResetEvent { get; } = new ManualResetEvent(false);

        public bool HasPendingChanges
        {
            get => _hasPendingChanges;
            set
            {
                _hasPendingChanges = value;
                NotifyOfPropertyChange(() => HasPendingChanges);
                _pickParentViewModel.CheckForPendingChanges();
            }
        }

        /// <summary>
        /// Starts picking one target; the parent handles its own unsaved edits first.
        /// </summary>
        public void Pick(PickTargetObject pickTargetObject)
        {
            _pickParentViewModel.CheckForPendingChanges();
            _pickParentViewModel.OnPickActivate(this);
            _interactive3DCanvas.Pick(pickTargetObject, this, PickOperatorTarget);
        }

        public virtual void OnRelativeToChanged()
        {
        }

        public virtual void OnLanguageUpdated()
        {
            RebuildPickTargetObjectDictionary();
        }

        protected void RebuildPickTargetObjectDictionary()
        {
            PickTargetObjects = _pickTargetObjects.ToDictionary(x => x, x => Application.Current?.TryFindResource(x.ToString())?.ToString() ?? x.ToString());
            NotifyOfPropertyChange(() => PickTargetObjects);
        }

        void IPickOperatorEventHandler.OnActivate(PickOperator3DBase pickOperator)
        {
            PickItemManualResetEvent.Reset();
        }

        void IPickOperatorEventHandler.OnDeactivate(PickOperator3DBase pickOperator)
        {
            PickItemManualResetEvent.Set();
        }

        void IPickOperatorEventHandler.OnPick()
        {
            _pickParentViewModel.OnPick();
            PickItemManualResetEvent.Set();
        }

        protected PickViewModel(Interactive3DCanvas interactive3DCanvas, IPickParentViewModel pickParentViewModel,
            object pickOperatorTarget, params PickTargetObject[] pickTargetObjects)
        {
            _interactive3DCanvas = interactive3DCanvas;
            _pickParentViewModel = pickParentViewModel;
            _pickTargetObjects = pickTargetObjects;
            PickOperatorTarget = pickOperatorTarget;
        }
    }
}
