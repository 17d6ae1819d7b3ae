using Caliburn.Micro;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using static SpinFire.Graphics.Models.Assembly.AssemblyItemModel;
using SelectionMode = SpinFire.Viewer.ViewModels.Markups.SelectionMode;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Non-modal window that generates automatic part notes for all parts or a custom selection.
    /// Closing it disposes the owned AutoNoteModel.
    /// </summary>
    public class AutoNoteViewModel : AssemblyItemSelectionWindowViewModel, IHandle<UpdateLanguageMessage>, IDisposable
    {
        #region Fields

        /// <summary>
        /// Used both as the resource key for the window title and as the telemetry type.
        /// </summary>
        private static readonly string Name = "AutoNote";

        /// <summary>
        /// Which mode to use to generate <see cref="AutoNoteViewModel"/>.
        /// </summary>
        public enum ContentType
        {
            Name,
            Number
        }

        /// <summary>
        /// Instance of <see cref="AutoNoteModel"/>.
        /// </summary>
        private readonly AutoNoteModel _autoNoteModel;

        /// <summary>
        /// Drives both the Generate and Cancel buttons. Any option change sets it, and only
        /// Generate clears it.
        /// </summary>
        private bool _hasChanged;
        private bool _isDisposed;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="AssemblyPartSelectionBoxViewModel"/> for selection of specified parts.
        /// </summary>
        public AssemblyPartSelectionBoxViewModel SelectionGroup
        {
            get { return _selectionGroup; }
            set
            {
                _selectionGroup = value;
                NotifyOfPropertyChange(() => SelectionGroup);
            }
        }
        private AssemblyPartSelectionBoxViewModel _selectionGroup;

        /// <summary>
        /// Gets or sets the <see cref="AssemblyItemSelectionWindowViewModel.SelectionMode"/> parts that should be selected.
        /// </summary>
        public SelectionMode CurrentSelectionType
        { 
            get { return _currentSelectionType; }
            set
            {
                if (_currentSelectionType != value)
                {
                    _currentSelectionType = value;
                    _hasChanged = true;
                    NotifyOfPropertyChange(() => CurrentSelectionType);
                    NotifyOfPropertyChange(() => GenerateEnabled);
                    NotifyOfPropertyChange(() => IsCancel);
                }
            }
        }
        private SelectionMode _currentSelectionType;

        /// <summary>
        /// Gets or sets the <see cref="ContentType"/> of the <see cref="AutoNoteViewModel"/>.
        /// </summary>
        public ContentType CurrentContentType
        {
            get { return _contentType; }
            set
            {
                if (_contentType != value)
                {
                    _contentType = value;
                    _hasChanged = true;
                    NotifyOfPropertyChange(() => CurrentContentType);
                    NotifyOfPropertyChange(() => GenerateEnabled);
                    NotifyOfPropertyChange(() => IsCancel);
                }
            }
        }
        private ContentType _contentType;

        /// <summary>
        /// Gets whether the "Generate" button is enabled.
        /// </summary>
        public bool GenerateEnabled
        {
            get
            {
                // Generate stays disabled until something changed. In Custom mode it also needs at
                // least one selected item and the selection box no longer in selection mode.
                if (!_hasChanged)
                    return false;

                return CurrentSelectionType != SelectionMode.Custom || (SelectionGroup.SelectedItems.Count != 0 && !SelectionGroup.SelectionEnabled);
            }
        }

        /// <summary>
        /// Gets whether the "Cancel" button is enabled.
        /// </summary>
        public bool IsCancel { get { return _hasChanged; } }

        /// <summary>
        /// Gets or sets whether to apply <see cref="AutoNoteViewModel"/> to hidden parts.
        /// </summary>
        public override bool ApplyToHiddenParts
        {
            get { return _applyToHiddenParts; }
            set
            {
                // Any assignment, even of the same value, marks the dialog as changed.
                _hasChanged = true;
                NotifyOfPropertyChange(() => GenerateEnabled);
                NotifyOfPropertyChange(() => IsCancel);
                _applyToHiddenParts = value; 
            }
        }
        private bool _applyToHiddenParts;
        #endregion

        #region Overrides

        /// <summary>
        /// Disposes objects.
        /// </summary>
        /// <param name="disposing">Boolean: Whether the ViewModel is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            // The AutoNoteModel is disposed only on the explicit path, never from the finalizer.
            if(disposing && _autoNoteModel != null)
            {
                _autoNoteModel.Dispose();
            }
            _isDisposed = true;
        }

        /// <summary>
        /// Subscribes updating the <see cref="AutoNoteViewModel"/> when a <see cref="AssemblyItemModel"/> state has changed.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            // Paired with the removal in OnDeactivate, which happens only when the window closes.
            _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem -= Graphics3DModel_UpdateInvisibleStateForAssemblyItem;
            _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem += Graphics3DModel_UpdateInvisibleStateForAssemblyItem;
        }

        /// <summary>
        /// Disposes event handler and objects.
        /// </summary>
        /// <param name="close">Boolean: Whether the <see cref="AutoNoteViewModel"/> should be closed and disposed.</param>
        protected override void OnDeactivate(bool close)
        {
            if(close)
            {
                _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem -= Graphics3DModel_UpdateInvisibleStateForAssemblyItem;
                // Closing disposes the AutoNoteModel owned by this instance.
                Dispose();
            }
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Handles the starting position of the dialog when it is launched.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var window = view as Window;

            // Move window to "normal" spot
            if (window != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual; // Keeps the window at the proper position and not possibly where it was last saved.

                // Set to left top
                WindowsUtilities.MoveWindowToLeftTopPosition(window, Application.Current.MainWindow, out _, true);
            }
        }

        /// <summary>
        /// Updates the "Generate" and "Cancel" button states.
        /// </summary>
        public override void SelectionBoxUpdated()
        {
            // A change in the selection box counts as a change, so Generate and Cancel are
            // re-evaluated.
            _hasChanged = true;
            NotifyOfPropertyChange(() => GenerateEnabled);
            NotifyOfPropertyChange(() => IsCancel);
        }

        public override void TryClose(bool? dialogResult = null)
        {
            // Closing resets the options to Name and AllParts and clears the selection. Through
            // the setters this also marks the dialog as changed when a value differs.
            CurrentContentType = ContentType.Name;
            CurrentSelectionType = SelectionMode.AllParts;
            SelectionGroup.Clear();

            base.TryClose(dialogResult);
        }
        #endregion


        public static void OpenAutoNoteSystemDialog(IWindowManager windowManager, AutoNoteViewModel autoNoteViewModel)
        {
            // The title is resolved when the window opens and again on every language change.
            autoNoteViewModel.DisplayName = Application.Current.TryFindResource(Name).ToString();
            windowManager.ShowWindow(autoNoteViewModel);
        }
        #region IEventHandler Implementation

        /// <summary>
        /// IHandle implementation for <see cref="UpdateLanguageMessage"/>.
        /// </summary>
        /// <param name="message">Sent message of type <see cref="UpdateLanguageMessage"/>.</param>
        public void Handle(UpdateLanguageMessage message)
        {
            DisplayName = Application.Current.TryFindResource(Name).ToString();
            // Reuses the invisibility handler with a null sender and item to refresh
            // SelectionGroup after a language change.
            Graphics3DModel_UpdateInvisibleStateForAssemblyItem(null, null);
            // The selection box name is re-read so its label follows the new language.
            SelectionGroup.NotifyOfPropertyChange(() => SelectionGroup.Name);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Updates the invisible state of the specified <see cref="AssemblyItemModel"/> in the <see cref="SelectionGroup"/>.
        /// </summary>
        private void Graphics3DModel_UpdateInvisibleStateForAssemblyItem(object sender, AssemblyItemModel e)
        {
            SelectionGroup.UpdateInvisibleStateForAssemblyItem(sender, e);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Generates the <see cref="AutoNoteModel"/> for the selected <see cref="AssemblyItemModel"/>s, including hidden ones if <see cref="ApplyToHiddenParts"/> is set.
        /// </summary>
        public void Generate()
        {
            var assemblyItems = new List<AssemblyItemModel>();

            if (CurrentSelectionType == SelectionMode.Custom)
                assemblyItems = SelectionGroup.SelectedItems.Where(a => a.Visible || (!a.Visible && ApplyToHiddenParts)).ToList();
            else
            {
                foreach (AssemblyItemModel child in _interactive3DCanvas.Graphics3DModel.Scene.Children)
                {
                    GetList(child, _currentSelectionType, ref assemblyItems);
                }
            }

            // true requests notes from item names, and false requests notes from numbers.
            _autoNoteModel.CreateAutoNotesGraphicsModel(assemblyItems, CurrentContentType == ContentType.Name);
            // Clearing the flag disables Generate and Cancel until the next change.
            _hasChanged = false;
            NotifyOfPropertyChange(() => GenerateEnabled);
            NotifyOfPropertyChange(() => IsCancel);

            TelemetryManager.TrackEvent(TelemetryManager.CreateMarkup, _interactive3DCanvas.Graphics3DModel.TelemetryId, properties: new Dictionary<string, string> { { TelemetryManager.Type, Name } });
        }

        /// <summary>
        /// Clears the <see cref="AssemblyItemModel"/> from the <see cref="AssemblyPartSelectionBoxViewModel.SelectedItems"/> list.
        /// </summary>
        public void OnClosing()
        {
            SelectionGroup.Clear();
        }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the managed resources have already been
            // released.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="AutoNoteViewModel"/>.
        /// </summary>
        /// <param name="events">Instance of <see cref="IEventAggregator"/>.</param>
        /// <param name="interactive3DCanvas">Instance of <see cref="Interactive3DCanvas"/>.</param>
        public AutoNoteViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            _autoNoteModel = new AutoNoteModel(interactive3DCanvas.Graphics3DModel);
            // The selection box accepts pages, parts, external items and items passing
            // AreThisAndSiblingsOfEqualType for the point types. Picked parts are not hidden.
            SelectionGroup = new AssemblyPartSelectionBoxViewModel(this, a => a.Type == AssemblyItemType.Page || a.Type == AssemblyItemType.Part || a.Type == AssemblyItemType.External || a.AreThisAndSiblingsOfEqualType(AssemblyItemType.Pointset | AssemblyItemType.Point2D), events, interactive3DCanvas, "SelectSet", false);
            // Starts as changed, so Cancel is enabled and Generate is available at once outside
            // Custom mode.
            _hasChanged = true;
            NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// Finalizer for <see cref="AutoNoteViewModel"/>.
        /// </summary>
        ~AutoNoteViewModel()
        {
            // Passes false so no managed object is touched from the finalizer thread.
            Dispose(false);
        }
        #endregion
    }
}
