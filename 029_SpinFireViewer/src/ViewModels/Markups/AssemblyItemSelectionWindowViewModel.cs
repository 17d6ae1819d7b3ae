using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Base of the 3D tool windows that pick parts or surfaces through selection boxes (auto
    /// notes, packing, exploded assembly, analyses), the 3D twin of
    /// <see cref="DrawingItemSelectionWindowViewModel"/>.
    /// </summary>
    public class AssemblyItemSelectionWindowViewModel : Screen
    {
        protected readonly IEventAggregator _events;
        protected readonly Interactive3DCanvas _interactive3DCanvas;
        private bool _createUserViewEnabled;

        /// <summary>
        /// Whether the selection also applies to parts that are hidden in the view.
        /// </summary>
        public virtual bool ApplyToHiddenParts { get; set; }

        /// <summary>
        /// Whether a user view can be made from the tool's current result.
        /// </summary>
        public bool CreateUserViewEnabled
        {
            get => _createUserViewEnabled;
            set
            {
                _createUserViewEnabled = value;
                NotifyOfPropertyChange(() => CreateUserViewEnabled);
            }
        }

        /// <summary>
        /// Called by the selection boxes whenever their selection or picking state changes.
        /// </summary>
        public virtual void SelectionBoxUpdated()
        {
        }

        /// <summary>
        /// Collects below the item the parts (or, for surfaces, the surfaces) a tool applies to;
        /// hidden ones only when the tool applies to hidden parts.
        /// </summary>
        protected void GetList(AssemblyItemModel item, SelectionMode selectionMode, ref List<AssemblyItemModel> items)
        {
            if (!item.Visible && !ApplyToHiddenParts)
                return;

            if (selectionMode == SelectionMode.Surfaces ? item.IsSurface() : (item.Type & AssemblyItemModel.AssemblyItemType.Part) != 0)
            {
                items.Add(item);
                return;
            }

            foreach (var child in item.AssemblyBranchItemModel?.Children ?? new List<AssemblyItemModel>())
                GetList(child, selectionMode, ref items);
        }

        public void Cancel()
        {
            TryClose();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _interactive3DCanvas.CancelMeasurements();
            _events.Subscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: true));
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _events.PublishOnUIThread(new CancelMeasurementsMessage());
            _events.Unsubscribe(this);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: false));
        }

        public AssemblyItemSelectionWindowViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
        {
            _events = events;
            _interactive3DCanvas = interactive3DCanvas;
        }
    }
}
