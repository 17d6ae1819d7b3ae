/*
 * Keeps the list of every packing orientation and the subset the user has chosen, and reacts to
 * any change of that subset by updating the packing view and publishing a
 * PackingOrientationMessage. Each PackingOrientation item's Selected setter writes back into
 * SelectedOrientations and calls SelectedOrientationsChanged, so the items and this class update
 * each other. UpdateSelectedOrientations detaches the collection handler while it rebuilds the
 * selection. Dispose unsubscribes from the aggregator and from the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using Caliburn.Micro;

using Microsoft.Scripting.Utils;

using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.Packing
{
    public class PackingOrientationControlViewModel : PropertyChangedBase, IDisposable
    {
        #region Member Variables

        private readonly IEventAggregator current;
        private readonly Packing3DViewModel packing3DViewModel;

        private bool isDisposed = false;
        /// <summary>
        /// Starts as a one-item collection holding the first orientation. Its CollectionChanged
        /// handler is attached in the constructor and detached in Dispose.
        /// </summary>
        private ObservableCollection<PackingOrientation> selectedOrientations;
        private readonly ObservableCollection<PackingOrientation> orientationItems;

        #endregion

        #region Properties

        public ObservableCollection<PackingOrientation> OrientationItems
        {
            get { return this.orientationItems; }
        }

        public ObservableCollection<PackingOrientation> SelectedOrientations
        {
            get { return this.selectedOrientations; }
            set
            {
                this.selectedOrientations = value;
                NotifyOfPropertyChange(() => SelectedOrientations);
            }
        }

        #endregion

        #region Methods

        public void Clear()
        {
            this.packing3DViewModel.SetDefaultOrientations();
        }

        /// <summary>
        /// Runs for each Add, Remove or Clear on SelectedOrientations while the handler is
        /// attached.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SelectedOrientationsChanged();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Later calls do nothing, so Dispose may run more than once.
            if (this.isDisposed)
                return;

            // Only the explicit Dispose path detaches handlers; the finalizer path just marks the
            // instance disposed.
            if (disposing)
            {
                this.current.Unsubscribe(this);
                this.SelectedOrientations.CollectionChanged -= OnCollectionChanged;
            }

            this.isDisposed = true;
        }

        public void SelectedOrientationsChanged()
        {
            // Without a packing view, only the message is sent. The canvas redraw is skipped while
            // the packing view reports that it is updating orientations.
            if (this.packing3DViewModel != null)
            {
                this.packing3DViewModel.UpdateResetEnabledFlag();
                this.packing3DViewModel.SetPreviewMode();

                if (!this.packing3DViewModel.IsUpdatingSelectedOrientations)
                {
                    this.packing3DViewModel.UpdateCanvas();
                }
            }

            // Published on every call and carries the current selection.
            this.current.PublishOnUIThread(new PackingOrientationMessage(this, this.SelectedOrientations));
        }

        public void UpdateSelectedOrientations(ObservableCollection<PackingOrientation> packingOrientations)
        {
            // Detaching first stops each Add or Remove done by the items' Selected setters from
            // causing a second SelectedOrientationsChanged; each item's setter still calls it
            // once. For the same reason, Clear reaches no handler.
            this.SelectedOrientations.CollectionChanged -= OnCollectionChanged;
            this.SelectedOrientations.Clear();

            foreach (var orientationItem in OrientationItems)
            {
                // Items are matched by orientation type, not by reference, so the argument may
                // hold items owned by another control. An item is selected when a match is found
                // at index 0 or higher.
                orientationItem.Selected = packingOrientations.FindIndex(a => a.PackingOrientationType == orientationItem.PackingOrientationType) >= 0;
            }

            this.SelectedOrientations.CollectionChanged += OnCollectionChanged;
        }

        #endregion

        #region IDisposable Methods

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PackingOrientationControlViewModel"/> class.
        /// </summary>
        /// <param name="events">The event aggregator.</param>
        /// <param name="packing3DViewModel">The Packing3DViewModel</param>
        public PackingOrientationControlViewModel(IEventAggregator events, Packing3DViewModel packing3DViewModel)
        {
            this.current = events;
            // Subscribes before the items exist; Dispose must run to unsubscribe.
            this.current.Subscribe(this);

            this.packing3DViewModel = packing3DViewModel;
            this.orientationItems = new ObservableCollection<PackingOrientation>();

            // Create an orientation item for each packing orientation type
            foreach (PackingOrientationType itemType in Enum.GetValues(typeof(PackingOrientationType)))
            {
                // Enum.GetValues returns values sorted by their underlying value, which fixes the
                // display order. The first item starts selected, as the list below holds it.
                OrientationItems.Add(new PackingOrientation(itemType, this, OrientationItems.Count == 0));
            }

            // Set the selected orientations to the first orientation item
            SelectedOrientations = new ObservableCollection<PackingOrientation>() { OrientationItems.FirstOrDefault() };
            // Attached after the initial collection is assigned, so building the first selection
            // triggers no change handling.
            SelectedOrientations.CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="PackingOrientationControlViewModel"/> is reclaimed by garbage collection.
        /// </summary>
        ~PackingOrientationControlViewModel()
        {
            Dispose(false);
        }
    }
}
