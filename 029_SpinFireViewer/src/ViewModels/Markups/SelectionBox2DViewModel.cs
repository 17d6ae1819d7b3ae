/*
 * Base for a box that collects 2D drawing items picked on the interactive canvas as measurement
 * inputs. While its pick operator is active, the box is subscribed to the event aggregator. Each
 * DrawingItemSelectedMessage is then added, highlighted and reported to the selection window,
 * provided the subclass's IsDrawingItemValid accepts it and the item limit is not reached. Two
 * boxes can be paired, so that activating one switches the other off. Subclasses supply Select to
 * start picking and can react through the virtual hooks for selected items, enable changes and
 * selected styling.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.Viewer.EventArguments;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public abstract class SelectionBox2DViewModel : PropertyChangedBase, IHandle<DrawingItemSelectedMessage>, IPickOperator2DEventHandler
    {
        public delegate void OnActivatedChangedDelegate(object sender, ActivatedChangedEventArgs e);

        /// <summary>
        /// Handlers for OnActivatedChanged, called with true on activation and false on
        /// deactivation.
        /// </summary>
        private OnActivatedChangedDelegate activatedChangedDelegate;
        private readonly IEventAggregator eventAggregator;

        private readonly DrawingItemSelectionWindowViewModel _selectionWindowViewModel;
        private bool _selectionEnabled;
        protected BindableCollection<DrawingItemModel> _selectedItems;

        private DrawingItemModel _currentlySelectedItem;
        private bool _removeEnabled;
        private string _name;

        protected readonly Interactive2DCanvas _interactive2DCanvas;
        protected readonly int _numberOfItemsToSelect;
        protected readonly bool _enableHighlightingOnSelect;

        private SelectionBox2DViewModel _pairedSelectionGroup;

        public event OnActivatedChangedDelegate OnActivatedChanged
        {
            // Lock-free add: the handler is combined with a snapshot, and CompareExchange stores
            // the result only if the field still holds that snapshot. If another thread changed
            // the field meanwhile, the returned value differs and the loop retries with it, so no
            // handler is lost.
            add
            {
                OnActivatedChangedDelegate initialValue, oldValue;
                initialValue = this.activatedChangedDelegate;
                do
                {
                    oldValue = initialValue;
                    OnActivatedChangedDelegate newValue = (OnActivatedChangedDelegate)Delegate.Combine(oldValue, value);
                    initialValue = Interlocked.CompareExchange(ref this.activatedChangedDelegate, newValue, oldValue);
                }
                while (initialValue != oldValue);
            }
            // Same retry loop for removal, using Delegate.Remove.
            remove
            {
                OnActivatedChangedDelegate initialValue, oldValue;
                initialValue = this.activatedChangedDelegate;
                do
                {
                    oldValue = initialValue;
                    OnActivatedChangedDelegate newValue = (OnActivatedChangedDelegate)Delegate.Remove(oldValue, value);
                    initialValue = Interlocked.CompareExchange(ref this.activatedChangedDelegate, newValue, oldValue);
                }
                while (initialValue != oldValue);
            }
        }

        /// <summary>
        /// The partner box is switched off when this box activates, and its Select runs again after
        /// an item is removed here, as long as the partner is enabled.
        /// </summary>
        public SelectionBox2DViewModel PairedSelectionGroup
        {
            get
            {
                return _pairedSelectionGroup;
            }

            set
            {
                _pairedSelectionGroup = value;
            }
        }

        public BindableCollection<DrawingItemModel> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                // Notifies and calls OnSelectedItemsSet only when a different collection instance
                // is assigned.
                if (_selectedItems != value)
                {
                    _selectedItems = value;
                    NotifyOfPropertyChange(() => SelectedItems);
                    OnSelectedItemsSet(_selectedItems);
                }
            }
        }

        public DrawingItemModel CurrentlySelectedItem
        {
            get
            {
                return _currentlySelectedItem;
            }
            set
            {
                // Remove works on this item, so RemoveEnabled follows whether one is set.
                _currentlySelectedItem = value;
                RemoveEnabled = _currentlySelectedItem != null;
            }
        }

        public bool RemoveEnabled
        {
            get
            {
                return _removeEnabled;
            }
            set
            {
                _removeEnabled = value;
                NotifyOfPropertyChange(() => RemoveEnabled);
            }
        }

        /// <summary>
        /// True whenever the box holds at least one item. Callers notify this property after each
        /// change to the collection.
        /// </summary>
        public virtual bool ClearEnabled
        {
            get => _selectedItems.Count != 0;
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        public bool IsComplete
        {
            // With no limit the target is int.MaxValue - 1, so an unlimited box never becomes
            // complete in practice.
            get
            {
                return SelectedItems.Count == _numberOfItemsToSelect;
            }
        }

        public bool SelectionEnabled
        {
            get
            {
                return _selectionEnabled;
            }
            set
            {
                // Enabling calls the subclass's Select, and disabling cancels canvas measurements.
                // The field is set after that call, and the hook runs only on a real change, while
                // the notification fires on every set.
                if (_selectionEnabled != value)
                {
                    if (value)
                    {
                        Select();
                    }
                    else
                    {
                        _interactive2DCanvas.CancelMeasurements();
                    }
                    _selectionEnabled = value;
                    OnSelectionEnabledChanged(_selectionEnabled);
                }
                NotifyOfPropertyChange(() => SelectionEnabled);
            }
        }

        protected SelectionBox2DViewModel(DrawingItemSelectionWindowViewModel selectionWindow,
            IEventAggregator events,
            Interactive2DCanvas interactive2DCanvas,
            string name,
            bool enableHighlightingOnSelect = true,
            int numberOfItemsToSelect = -1)
        {
            _selectionWindowViewModel = selectionWindow;
            eventAggregator = events;

            _interactive2DCanvas = interactive2DCanvas;
            _enableHighlightingOnSelect = enableHighlightingOnSelect;

            _selectionEnabled = false;
            _selectedItems = new BindableCollection<DrawingItemModel>();
            // A negative count means no limit: the default -1 becomes int.MaxValue - 1, which is
            // 2147483646. Zero is kept as it is, giving a box that accepts nothing and is complete
            // at once.
            _numberOfItemsToSelect = numberOfItemsToSelect < 0 ? int.MaxValue - 1 : numberOfItemsToSelect;

            Name = name;
        }

        protected abstract void Select();

        /// <summary>
        /// Does nothing; pick callbacks from the operator end here.
        /// </summary>
        protected static void OnPick()
        {

        }

        /// <summary>
        /// Sets the field directly rather than through SelectionEnabled, so Select is not called
        /// again. Subscribing routes DrawingItemSelectedMessage to Handle while the operator is
        /// active. Switching the partner off means only one of the pair collects items at a time.
        /// </summary>
        protected void OnActivate(PickOperator2DBase pickOperator)
        {
            _selectionEnabled = true;
            NotifyOfPropertyChange(() => SelectionEnabled);
            eventAggregator.Subscribe(this);

            if (PairedSelectionGroup != null)
            {
                PairedSelectionGroup.SelectionEnabled = false;
            }

            _selectionWindowViewModel.SelectionBoxUpdated();
            activatedChangedDelegate?.Invoke(this, new ActivatedChangedEventArgs(true));
        }

        protected void OnDeactivate(PickOperator2DBase pickOperator)
        {
            _selectionEnabled = false;
            NotifyOfPropertyChange(() => SelectionEnabled);
            // Unsubscribing stops further picked items from reaching Handle.
            eventAggregator.Unsubscribe(this);

            _selectionWindowViewModel.SelectionBoxUpdated();
            activatedChangedDelegate?.Invoke(this, new ActivatedChangedEventArgs(false));
        }

        protected virtual void OnSelectedItemsSet(BindableCollection<DrawingItemModel> selectedItems)
        {

        }

        protected virtual void OnSelectionEnabledChanged(bool selectionEnabled)
        {

        }

        protected virtual void SetSelectedStyle(DrawingItemModel drawingItem, bool isSelected)
        {

        }

        /// <summary>
        /// The pick operator calls these explicit interface members, and each forwards to the
        /// matching method above.
        /// </summary>
        void IPickOperator2DEventHandler.OnActivate(PickOperator2DBase a)
        {
            OnActivate(a);
        }

        void IPickOperator2DEventHandler.OnDeactivate(PickOperator2DBase a)
        {
            OnDeactivate(a);
        }

        void IPickOperator2DEventHandler.OnPick()
        {
            OnPick();
        }

        public virtual void Clear()
        {
            // Passes a snapshot list so the canvas drops the highlight of every item before the
            // collection is emptied.
            _interactive2DCanvas.Graphics2DModel.UpdateHighlightForMeasurement(SelectedItems.ToList(), false);

            foreach (DrawingItemModel drawingItem in SelectedItems)
            {
                SetSelectedStyle(drawingItem, false);
            }

            _selectedItems.Clear();

            // Going through the property turns picking off and, if picking was on, cancels canvas
            // measurements.
            SelectionEnabled = false;
            NotifyOfPropertyChange(() => ClearEnabled);
            _selectionWindowViewModel.SelectionBoxUpdated();
        }

        public virtual void Remove()
        {
            // Needs CurrentlySelectedItem to be set, which RemoveEnabled reflects. The item loses
            // its measurement highlight and selected style before it leaves the collection.
            _interactive2DCanvas.Graphics2DModel.UpdateHighlightForMeasurement(new System.Collections.Generic.List<DrawingItemModel>() { CurrentlySelectedItem }, false);

            SetSelectedStyle(CurrentlySelectedItem, false);
            _selectedItems.Remove(CurrentlySelectedItem);
            if (PairedSelectionGroup != null && PairedSelectionGroup.SelectionEnabled)
            {
                PairedSelectionGroup.Select();
            }

            NotifyOfPropertyChange(() => ClearEnabled);
            _selectionWindowViewModel.SelectionBoxUpdated();
        }

        public void Handle(DrawingItemSelectedMessage message)
        {
            var item = message.DrawingItemModel;

            // Duplicates are not checked here; IsDrawingItemValid and the limit are the only
            // filters. For example, with a limit of 2 and two items held, a third pick is ignored,
            // yet the selection window is still told to refresh.
            if (IsDrawingItemValid(item) && _selectedItems.Count < _numberOfItemsToSelect)
            {
                _selectedItems.Add(item);
                // The highlight style and the measurement flag both take
                // _enableHighlightingOnSelect, so a box built with false passes false to both.
                item.SetHighlightStyle(_enableHighlightingOnSelect);

                item.IsSelectedForMeasurement = _enableHighlightingOnSelect;

                NotifyOfPropertyChange(() => ClearEnabled);
                SetSelectedStyle(item, true);
                NotifyOfPropertyChange(() => SelectedItems);
            }
            _selectionWindowViewModel.SelectionBoxUpdated();
        }

        /// <summary>
        /// Subclasses decide which picked items belong in this box.
        /// </summary>
        protected abstract bool IsDrawingItemValid(DrawingItemModel drawingItemModel);
    }
}
