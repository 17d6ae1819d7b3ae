/*
 * Backs a non-modal transform dialog that moves, rotates, scales or mirrors selected items, or
 * re-bases them from one coordinate system to another. The input properties store the user's
 * values and call CheckForPendingChanges. SetTransform turns the values for the selected tab into
 * settings on the shared TransformModel, and the subclass's ApplyTransform builds a
 * TransformItemsTransaction from those settings. Each applied or handle-driven transaction is
 * pushed into an AggregateGraphicsTransaction, which backs the dialog's Undo and Redo. That
 * aggregate exists only while the dialog is active and is closed and pushed onto the graphics
 * model's history on deactivation or on a context change. Preview applies a transform on a
 * background task, holds it for 1.5 seconds and reverts it, with the controls disabled meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Attributes;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;
using System.Threading;
using System.Threading.Tasks;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Subclasses supply the selection-specific parts: which items are transformed, how the
    /// transform handles are set up and torn down, and how the view is refreshed afterwards.
    /// </summary>
    public abstract class TransformDialogViewModel : PickPositionOrientationViewModel<TransformDialogViewModel>, 
        IHandle<AngularUnitMessage>, IHandle<TransformItemsMessage>, IAngularUnit
    {
        #region UI Properties

        /// <summary>
        /// Taken from the canvas's graphics model in the constructor, so it is the same instance
        /// the rest of the graphics code sees. SetTransform writes the chosen operation into it,
        /// and each TransformItemsTransaction is built from it.
        /// </summary>
        protected readonly SpinFire.Graphics.Models.TransformModel _transformModel;

        /// <summary>
        /// Lower bound exposed for scale inputs. The scale setters below don't clamp to it or to
        /// MaximumScaling.
        /// </summary>
        public static float MinimumScaling
        {
            get
            {
                return TransformDialogViewModel._minimumScaleValue;
            }
        }

        public static float MaximumScaling
        {
            get
            {
                return TransformDialogViewModel._maximumScaleValue;
            }
        }

        /// <summary>
        /// Move offsets are held in the active length unit and are converted to the default unit
        /// only inside SetTransform.
        /// </summary>
        protected float _moveX;

        protected float _moveY;

        protected float _moveZ;

        protected float _xScale;

        protected float _yScale;

        protected float _zScale;

        protected float _uniformScale;

        /// <summary>
        /// Number of copies requested. It only reaches the transform model when IsCopyChecked is
        /// true; otherwise SetTransform passes 1.
        /// </summary>
        private int _quantity;

        public int SelectedTabIndex
        {
            get
            {
                return this._selectedTabIndex;
            }
            set
            {
                this._selectedTabIndex = value;
                // Handle mode is recomputed before the notifications, because whether handles
                // apply depends on the newly selected tab.
                this.TransformByHandlesEnabled = this.ShouldTransformByHandlesBeEnabled;
                this.NotifyOfPropertyChange<int>(() => this.SelectedTabIndex);
                this.NotifyOfPropertyChange<bool>(() => this.IsCopyQuantityVisible);
                this.CheckForPendingChanges();
            }
        }

        public TransformDialogViewModel.TransformOperation SelectedTab
        {
            get
            {
                // The tab index is cast straight to the enum, so the tab order in the view must
                // match TransformOperation: 0 Move, 1 Rotate, 2 Scale, 3 FromTo, 4 Mirror, 5
                // Handles.
                return (TransformDialogViewModel.TransformOperation)this._selectedTabIndex;
            }
            set
            {
                this.SelectedTabIndex = (int)value;
            }
        }

        public bool IsCopyQuantityVisible
        {
            get
            {
                // Copy quantity is offered only on the Move and Rotate tabs, and only when the
                // application-wide copy feature flag is on.
                return ApplicationProperties.IsAssemblyTreeDragAndDropAndTransformWithCopyEnabled &&
                       (this.SelectedTab == TransformDialogViewModel.TransformOperation.Move || this.SelectedTab == TransformDialogViewModel.TransformOperation.Rotate);
            }
        }

        public RelativeCoordinateSystemViewModel FromCoordinateSystem
        {
            get
            {
                return this._fromCoordinateSystem;
            }
            set
            {
                // Null and the same instance are both ignored, so this property can't be cleared
                // back to null once set. OnLanguageChanged and RefreshSettings rely on this when a
                // refresh yields null.
                if (value == null || this._fromCoordinateSystem == value)
                {
                    return;
                }
                this._fromCoordinateSystem = value;
                this.NotifyOfPropertyChange<RelativeCoordinateSystemViewModel>(() => this.FromCoordinateSystem);
                this.CheckForPendingChanges();
            }
        }

        public RelativeCoordinateSystemViewModel ToCoordinateSystem
        {
            get
            {
                return this._toCoordinateSystem;
            }
            set
            {
                if (value == null || this._toCoordinateSystem == value)
                {
                    return;
                }
                this._toCoordinateSystem = value;
                this.NotifyOfPropertyChange<RelativeCoordinateSystemViewModel>(() => this.ToCoordinateSystem);
                this.CheckForPendingChanges();
            }
        }

        /// <summary>
        /// Held in radians. The setter raises no change notification, because the UI binds to
        /// RotationAngleInputText; it only re-evaluates pending changes.
        /// </summary>
        public double RotationAngle
        {
            get
            {
                return this._rotationAngle;
            }
            set
            {
                // Changes that Math3DUtilities.Equal treats as equal within 1E-09 are dropped, so
                // re-parsing the same text doesn't flag a pending change.
                if (!Math3DUtilities.Equal(this._rotationAngle, value, 1E-09f))
                {
                    this._rotationAngle = value;
                    this.CheckForPendingChanges();
                }
            }
        }

        /// <summary>
        /// Text in the active angular unit. A valid entry is converted into RotationAngle; an
        /// invalid one leaves the previous angle in place.
        /// </summary>
        [AngleInputTextValidation("RotationValueValidation")]
        public string RotationAngleInputText
        {
            get
            {
                return this._rotationAngleInputText;
            }
            set
            {
                if (!(this._rotationAngleInputText != value))
                {
                    return;
                }

                this._rotationAngleInputText = value;
                NotifyOfPropertyChange<string>(() => this.RotationAngleInputText);
                // NoValidationErrors is notified first, because the validation attribute has to
                // see the new text before the conversion is attempted.
                this.NotifyOfPropertyChange<bool>(() => this.NoValidationErrors);
                if (!this.NoValidationErrors)
                {
                    return;
                }

                this.ConvertRotationInputTextIfValid();
            }
        }

        public int Quantity
        {
            get
            {
                return this._quantity;
            }
            set
            {
                if (!(this._quantity != value))
                {
                    return;
                }
                this._quantity = value;
                // Unlike the other inputs, changing the quantity doesn't call
                // CheckForPendingChanges.
                this.NotifyOfPropertyChange<int>(() => this.Quantity);
            }
        }

        public Axis SelectedAxisRotation
        {
            get
            {
                return this._selectedAxisRotation;
            }
            set
            {
                if (this._selectedAxisRotation == value)
                {
                    return;
                }
                this._selectedAxisRotation = value;
                this.NotifyOfPropertyChange<Axis>(() => this.SelectedAxisRotation);
            }
        }

        public SpinFire.Graphics.Models.PlaneModel.AxisAlignedPlane SelectedMirrorPlane
        {
            get
            {
                return this._selectedMirrorPlane;
            }
            set
            {
                if (this._selectedMirrorPlane == value)
                {
                    return;
                }
                this._selectedMirrorPlane = value;
                this.NotifyOfPropertyChange<SpinFire.Graphics.Models.PlaneModel.AxisAlignedPlane>(() => this.SelectedMirrorPlane);
            }
        }

        public string AngularUnitAbbreviation
        {
            get
            {
                // Both unit properties read the graphics model on every call.
                // DefaultAngularUnitChange re-notifies them when an AngularUnitMessage arrives.
                return this._interactiveCanvas.GraphicsModel.AngularUnitAbbreviation;
            }
        }

        public SpinFire.IO.Data.Markups.Angular.AngularUnit AngularUnit
        {
            get
            {
                return this._interactiveCanvas.GraphicsModel.AngularUnit;
            }
        }

        public string ActionsString
        {
            get
            {
                // Null outside the active period, which yields an empty string.
                if ((this._aggregateTransaction != null))
                {
                    return this._aggregateTransaction.Description;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public bool IsCopyChecked
        {
            get
            {
                // The stored flag is masked by the feature flag and by IsCopyEnabled, which is
                // false unless a subclass overrides it. So the setter can store true while the
                // getter still reads false.
                return ApplicationProperties.IsAssemblyTreeDragAndDropAndTransformWithCopyEnabled &&
                       this.IsCopyEnabled && this._isCopyChecked;
            }
            set
            {
                if (this._isCopyChecked != value)
                {
                    this._isCopyChecked = value;
                    this.NotifyOfPropertyChange<bool>(() => this.IsCopyChecked);
                }
            }
        }

        /// <summary>
        /// Subclasses override this to allow copying for their selection type. OnContextChanged
        /// re-notifies it.
        /// </summary>
        public virtual bool IsCopyEnabled
        {
            get
            {
                return false;
            }
        }

        public bool IsGUIEnabled
        {
            get
            {
                return this._isGUIEnabled;
            }
            set
            {
                // Always notifies, even for an unchanged value, because the command states that
                // depend on it (Preview, Undo, Redo, editing) must all flip together around a
                // preview.
                this._isGUIEnabled = value;
                NotifyOfPropertyChange<bool>(() => this.IsGUIEnabled);
                NotifyOfPropertyChange<bool>(() => this.IsAllowedToMakeChanges);
                NotifyOfPropertyChange<bool>(() => this.CanPreview);
                NotifyOfPropertyChange<bool>(() => this.CanUndo);
                NotifyOfPropertyChange<bool>(() => this.CanRedo);
            }
        }

        public override bool IsAllowedToMakeChanges
        {
            get
            {
                return this.IsGUIEnabled;
            }
        }

        public bool CanPreview
        {
            get
            {
                return this.IsGUIEnabled && this.HasPendingChanges;
            }
        }

        public bool CanUndo
        {
            get
            {
                // A null aggregate means the dialog isn't active, and then undo is reported as
                // unavailable.
                return this.IsGUIEnabled && this._aggregateTransaction != null && this._aggregateTransaction.CanUndo;
            }
        }

        public bool CanRedo
        {
            get
            {
                return this.IsGUIEnabled && this._aggregateTransaction != null && this._aggregateTransaction.CanRedo;
            }
        }

        public bool UniformScalingEnabled
        {
            get
            {
                return this._uniformScalingEnabled;
            }
            set
            {
                if (this._uniformScalingEnabled != value)
                {
                    this._uniformScalingEnabled = value;
                    this.NotifyOfPropertyChange<bool>(() => this.UniformScalingEnabled);
                    this.CheckForPendingChanges();
                }
            }
        }

        public float XScale
        {
            get
            {
                return this._xScale;
            }
            set
            {
                if (Math3DUtilities.Equal(this._xScale, value, 1E-09f))
                {
                    return;
                }
                this._xScale = value;
                NotifyOfPropertyChange<float>(() => this.XScale);
                this.CheckForPendingChanges();
            }
        }

        public float YScale
        {
            get
            {
                return this._yScale;
            }
            set
            {
                if (Math3DUtilities.Equal(this._yScale, value, 1E-09f))
                {
                    return;
                }
                this._yScale = value;
                NotifyOfPropertyChange<float>(() => this.YScale);
                this.CheckForPendingChanges();
            }
        }

        public float ZScale
        {
            get
            {
                return this._zScale;
            }
            set
            {
                if (Math3DUtilities.Equal(this._zScale, value, 1E-09f))
                {
                    return;
                }
                this._zScale = value;
                NotifyOfPropertyChange<float>(() => this.ZScale);
                this.CheckForPendingChanges();
            }
        }

        public float UniformScaleValue
        {
            get
            {
                return this._uniformScale;
            }
            set
            {
                // The double negation reduces to "return when equal", the same rule as the other
                // scale setters.
                if (!(!Math3DUtilities.Equal(this._uniformScale, value, 1E-09f)))
                {
                    return;
                }
                this._uniformScale = value;
                NotifyOfPropertyChange<float>(() => this.UniformScaleValue);
                this.CheckForPendingChanges();
            }
        }

        public float MoveX
        {
            get
            {
                return this._moveX;
            }
            set
            {
                // Move and scale setters all ignore changes within the 1E-09 tolerance and
                // otherwise notify and re-check pending changes.
                if (Math3DUtilities.Equal(this._moveX, value, 1E-09f))
                {
                    return;
                }
                this._moveX = value;
                NotifyOfPropertyChange<float>(() => this.MoveX);
                this.CheckForPendingChanges();
            }
        }

        public float MoveY
        {
            get
            {
                return this._moveY;
            }
            set
            {
                if (Math3DUtilities.Equal(this._moveY, value, 1E-09f))
                {
                    return;
                }
                this._moveY = value;
                NotifyOfPropertyChange<float>(() => this.MoveY);
                this.CheckForPendingChanges();
            }
        }

        public float MoveZ
        {
            get
            {
                return this._moveZ;
            }
            set
            {
                if (Math3DUtilities.Equal(this._moveZ, value, 1E-09f))
                {
                    return;
                }
                this._moveZ = value;
                NotifyOfPropertyChange<float>(() => this.MoveZ);
                this.CheckForPendingChanges();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Backing field for the abstract TransformByHandlesEnabled. It starts false and
        /// SelectedTabIndex updates it from ShouldTransformByHandlesBeEnabled.
        /// </summary>
        protected bool _transformByHandlesEnabled;

        protected abstract bool ShouldTransformByHandlesBeEnabled { get; }

        public abstract bool TransformByHandlesEnabled { get; set; }

        protected abstract bool IsSelectionModelSelected { get; }

        #endregion

        #region Construction

        protected TransformDialogViewModel(IEventAggregator events, InteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
        {
            // Defaults are identity values: zero offsets, unit scales, zero rotation and one copy.
            // So an untouched tab describes no change.
            this._transformModel = interactiveCanvas.GraphicsModel.TransformModel;
            this._moveX = 0.0f;
            this._moveY = 0.0f;
            this._moveZ = 0.0f;
            this._quantity = 1;
            this._xScale = 1.0f;
            this._yScale = 1.0f;
            this._zScale = 1.0f;
            this._uniformScale = 1.0f;
            this._uniformScalingEnabled = true;
            this._rotationAngle = 0.0;
            this._transformByHandlesEnabled = false;
            this._isGUIEnabled = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Closes the current batch of dialog edits and starts a new one, so after a relative-to
        /// change the dialog's Undo only reaches back to that change. A batch is pushed onto the
        /// graphics model's history only when Close() returns true; otherwise it is dropped when it
        /// is replaced.
        /// </summary>
        protected void OnContextChanged()
        {
            if (this._aggregateTransaction != null && this._aggregateTransaction.Close())
            {
                this._interactiveCanvas.GraphicsModel.Push(this._aggregateTransaction);
            }

            this._aggregateTransaction = new AggregateGraphicsTransaction(this._interactiveCanvas.GraphicsModel,
                TransactionType.ChangeTransform);

            this.NotifyOfPropertyChange<bool>(() => this.CanUndo);
            this.NotifyOfPropertyChange<bool>(() => this.CanRedo);
            this.NotifyOfPropertyChange<string>(() => this.ActionsString);
            this.NotifyOfPropertyChange<bool>(() => this.IsCopyEnabled);

            // Handles are cancelled before they are set up again, so handles tied to the old
            // context are not left behind.
            this.CancelTransformByHandles();
            this.SetUpTransformByHandles();
            this.CheckForPendingChanges();
        }

        protected abstract void SetUpTransformByHandles();

        protected abstract void CancelTransformByHandles();

        /// <summary>
        /// Reads the current inputs into the shared TransformModel for the selected tab. The
        /// Handles tab has no case here and leaves the model unchanged. Only Move and Rotate pass a
        /// quantity.
        /// </summary>
        protected virtual void SetTransform(bool isPreviewTransform = false)
        {
            // A null RelativeTo yields a null reference frame for the model.
            var relativeTo = this.RelativeTo?.CoordinateSystemModel;
            var quantity = this.IsCopyChecked ? this._quantity : 1;

            switch (this.SelectedTab)
            {
                case TransformDialogViewModel.TransformOperation.Move:
                    // Example: if the active unit is millimetres and the model's default unit is
                    // metres, a MoveX of 250 becomes 0.25 before it reaches the model.
                    float moveX = this._interactiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(this._moveX);
                    float moveY = this._interactiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(this._moveY);
                    float moveZ = this._interactiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(this._moveZ);
                    _transformModel.SetTransform(moveX, moveY, moveZ, relativeTo, quantity);
                    break;
                case TransformDialogViewModel.TransformOperation.Rotate:
                    _transformModel.SetTransform(SelectedAxisRotation, _rotationAngle, relativeTo, quantity);
                    break;
                case TransformDialogViewModel.TransformOperation.Scale:
                    _transformModel.SetTransform(_xScale, _yScale, _zScale, _uniformScale, _uniformScalingEnabled, relativeTo);
                    break;
                case TransformDialogViewModel.TransformOperation.FromTo:
                    // Both coordinate systems are dereferenced, so the FromTo tab needs both to be
                    // set before a transform is built.
                    _transformModel.SetTransform(FromCoordinateSystem.CoordinateSystemModel, ToCoordinateSystem.CoordinateSystemModel);
                    break;
                case TransformDialogViewModel.TransformOperation.Mirror:
                    _transformModel.SetTransform(SelectedMirrorPlane, relativeTo);
                    break;
            }
        }

        protected abstract SpinFire.Common.Transactions.Transaction ApplyTransform(bool isPreviewTransform = false);

        /// <summary>
        /// Builds the transaction with the current copy flag, applies it at once (as a preview when
        /// asked) and refreshes the view. The caller decides whether to keep it by pushing it or to
        /// revert it with Undo.
        /// </summary>
        protected virtual Transaction ApplyTransform(List<ITransformable> items, bool isPreviewTransform)
        {
            var transaction = new TransformItemsTransaction(items, _transformModel, IsCopyChecked);
            transaction.ApplyTransform(isPreviewTransform);
            UpdateSectionCutOrCurrentView();

            return transaction;
        }

        /// <summary>
        /// The committed path. The abstract overload is called with preview off, and its result
        /// joins the aggregate so the dialog's Undo can revert it.
        /// </summary>
        private void ApplyTransform()
        {
            this._aggregateTransaction.Push(this.ApplyTransform(false));
            this.NotifyOfPropertyChange<bool>(() => this.CanPreview);
            this.NotifyOfPropertyChange<bool>(() => this.CanUndo);
            this.NotifyOfPropertyChange<bool>(() => this.CanRedo);
            this.NotifyOfPropertyChange<string>(() => this.ActionsString);
            this.CheckForPendingChanges();
        }

        private void ConvertRotationInputTextIfValid()
        {
            object convertedValue;
            // Converts from the active unit to radians. For example, with degrees active, "90"
            // becomes about 1.5708, which is what RotationAngle stores.
            MarkupUtilities.ConvertAngle(this.AngularUnit, this.RotationAngleInputText, SpinFire.IO.Data.Markups.Angular.AngularUnit.Radians, out convertedValue);
            RotationAngle = (double)convertedValue;
        }

        /// <summary>
        /// The stored angle stays in radians. Only its text is rewritten in the new unit, so
        /// switching units changes what is shown but not the rotation that will be applied.
        /// </summary>
        private void DefaultAngularUnitChange()
        {
            this.NotifyOfPropertyChange<string>(() => this.AngularUnitAbbreviation);
            this.NotifyOfPropertyChange<SpinFire.IO.Data.Markups.Angular.AngularUnit>(() => this.AngularUnit);
            this.UpdateRotationInputText();
        }

        public override void Apply()
        {
            // A copy goes through the busy indicator because it may take a while. A plain
            // transform runs directly on the calling thread.
            if (this.IsCopyChecked)
            {
                this.ApplyCopyTransform(new Action(this.ApplyTransform));
            }
            else
            {
                this.ApplyTransform();
            }
        }

        private async void ApplyCopyTransform(Action action)
        {
            // The status text is the localized "ApplyingTransformation" resource followed by an
            // ellipsis.
            await TaskUtilities.ExecuteDelayedActionWithBusyIndicatorAsync(_events, action,
                $"{Application.Current.TryFindResource("ApplyingTransformation")}...");
        }

        public override void OnRelativeToChanged()
        {
            this.OnContextChanged();
        }

        public override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            // The title is re-read from resources, and the coordinate system entries are
            // re-resolved so their displayed names follow the new language.
            this.DisplayName = Application.Current.TryFindResource("Transform").ToString();

            this.FromCoordinateSystem = this.RefreshRelativeCoordinateSystemViewModel(this.FromCoordinateSystem);
            this.ToCoordinateSystem = this.RefreshRelativeCoordinateSystemViewModel(this.ToCoordinateSystem);
        }

        public void CloseDialog()
        {
            this.TryClose();
        }

        /// <summary>
        /// Received while the dialog is subscribed, for example after a handle drag. The
        /// transaction is only recorded in the aggregate, not applied here, and it picks up the
        /// copy flag as it is at arrival.
        /// </summary>
        public void Handle(TransformItemsMessage message)
        {
            var transaction = new TransformItemsTransaction(message.Items, message.TransformModel, IsCopyChecked);

            this._aggregateTransaction.Push(transaction);
            this.NotifyOfPropertyChange<bool>(() => this.CanPreview);
            this.NotifyOfPropertyChange<bool>(() => this.CanUndo);
            this.NotifyOfPropertyChange<string>(() => this.ActionsString);
            this.NotifyOfPropertyChange<bool>(() => this.CanRedo);
            this.CheckForPendingChanges();
        }

        /// <summary>
        /// Controls stay disabled until the background preview finishes. ApplyPreviewTransform
        /// turns them back on.
        /// </summary>
        public void Preview()
        {
            this.IsGUIEnabled = false;
            this.ApplyPreviewTransform();
        }

        /// <summary>
        /// Runs on a worker thread. Nothing is pushed into the aggregate, so a preview never shows
        /// up in ActionsString or the undo history.
        /// </summary>
        private void PreviewOperation()
        {
            if (!this.IsCopyChecked)
            {
                // Without copy, the real transform is applied as a preview, held on screen for 1.5
                // seconds and then undone.
                var previewTransformation = ApplyTransform(isPreviewTransform: true);
                Thread.Sleep(1500);
                previewTransformation.Undo();
            }
            else
            {
                // With copy, the model is configured first, and the copy preview is switched on
                // for the selection plus the handles model and then switched off, instead of
                // applying and undoing.
                SetTransform();
                var transformItemsTransaction = new TransformItemsTransaction(GetSelectedItemsAndTransformByHandlesModel(), _transformModel, IsCopyChecked);
                transformItemsTransaction.EnableCopyPreview();
                Thread.Sleep(1500);
                transformItemsTransaction.DisableCopyPreview();
            }

            this.UpdateSectionCutOrCurrentView();
        }

        protected abstract List<ITransformable> GetSelectedItems();

        protected abstract List<SpinFire.Graphics.Interfaces.ITransformable> GetSelectedItemsAndTransformByHandlesModel();

        protected void UpdateRotationInputText()
        {
            // Writes the backing field directly, bypassing the setter, so the text isn't parsed
            // back and RotationAngle isn't touched.
            MarkupUtilities.ConvertAngle(
                SpinFire.IO.Data.Markups.Angular.AngularUnit.Radians,
                _rotationAngle,
                this.AngularUnit, out this._rotationAngleInputText);
            this.NotifyOfPropertyChange<string>(() => this.RotationAngleInputText);
        }

        private async void ApplyPreviewTransform()
        {
            // The await resumes on the caller's context, so the flag is reset where the preview
            // was started.
            await Task.Factory.StartNew(this.PreviewOperation);
            this.IsGUIEnabled = true;
        }

        public void Undo()
        {
            // Assumes an active dialog, since the aggregate is null before OnActivate and after
            // OnDeactivate. CanUndo and CanRedo report false in that state.
            this._aggregateTransaction.Undo();
            UpdateCurrentView();
            this.NotifyOfPropertyChange<string>(() => this.ActionsString);
            this.NotifyOfPropertyChange<bool>(() => this.CanPreview);
            this.NotifyOfPropertyChange<bool>(() => this.CanUndo);
            this.NotifyOfPropertyChange<bool>(() => this.CanRedo);
        }

        public void Redo()
        {
            this._aggregateTransaction.Redo();
            UpdateCurrentView();
            this.NotifyOfPropertyChange<string>(() => this.ActionsString);
            this.NotifyOfPropertyChange<bool>(() => this.CanPreview);
            this.NotifyOfPropertyChange<bool>(() => this.CanUndo);
            this.NotifyOfPropertyChange<bool>(() => this.CanRedo);
        }

        /// <summary>
        /// Re-renders the rotation text in the current unit and re-resolves the coordinate system
        /// entries after the base refresh.
        /// </summary>
        protected void RefreshSettings()
        {
            base.RefreshSettings();

            this.UpdateRotationInputText();
            this.FromCoordinateSystem = this.RefreshRelativeCoordinateSystemViewModel(this.FromCoordinateSystem);
            this.ToCoordinateSystem = this.RefreshRelativeCoordinateSystemViewModel(this.ToCoordinateSystem);
        }

        protected override void OnActivate()
        {
            // The order matters: the aggregate must exist before subscribing, because a
            // TransformItemsMessage pushes into it.
            _interactiveCanvas.GraphicsModel.UpdateCanvas();
            _transformModel.IsTransformDialogActive = true;
            this._aggregateTransaction = new AggregateGraphicsTransaction(this._interactiveCanvas.GraphicsModel,
                TransactionType.ChangeTransform);
            // Subscribed only while open, so handle drags (TransformItemsMessage) reach the
            // dialog's aggregate.
            _events.Subscribe(this);
            base.OnActivate();
        }

        /// <summary>
        /// After unsubscribing, the batch is closed and pushed onto the graphics model's history
        /// when Close() returns true. Nulling it disables Undo and Redo until the dialog is next
        /// activated.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _events.Unsubscribe(this);

            if (this._aggregateTransaction != null && this._aggregateTransaction.Close())
            {
                this._interactiveCanvas.GraphicsModel.Push(this._aggregateTransaction);
            }

            this._aggregateTransaction = null;
            _transformModel.IsTransformDialogActive = false;
            DeatachSelectionModel();
            // Deselection and toolbar messages go out through PublishOnUIThread. The toolbar
            // message is sent with false.
            BrowserCommonViewModel.ViewsNeedUpdate = true;

            this._events.PublishOnUIThread(new AssemblyItemSelectedMessage(null, false));
            this._events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(false));
        }

        protected abstract void UpdateSectionCutOrCurrentView();

        protected abstract void UpdateCurrentView();

        protected abstract void DeatachSelectionModel();

        /// <summary>
        /// Resets only the named factor to 1, writing the field directly so no pending-change check
        /// runs. It then clears HasPendingChanges outright, even if other inputs differ from their
        /// defaults.
        /// </summary>
        public void ScalingInputValidationError(ScalingParameter scalingParameter)
        {
            switch (scalingParameter)
            {
                case TransformDialogViewModel.ScalingParameter.Uniform:
                    this._uniformScale = 1.0f;
                    this.NotifyOfPropertyChange<float>(() => this.UniformScaleValue);
                    break;
                case TransformDialogViewModel.ScalingParameter.X:
                    this._xScale = 1.0f;
                    this.NotifyOfPropertyChange<float>(() => this.XScale);
                    break;
                case TransformDialogViewModel.ScalingParameter.Y:
                    this._yScale = 1.0f;
                    this.NotifyOfPropertyChange<float>(() => this.YScale);
                    break;
                case TransformDialogViewModel.ScalingParameter.Z:
                    this._zScale = 1.0f;
                    this.NotifyOfPropertyChange<float>(() => this.ZScale);
                    break;
            }
            this.HasPendingChanges = false;
        }

        #endregion

        #region Events

        public override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Escape doesn't return, so the Ctrl checks below still run for that key.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                CloseDialog();
            }

            // Either Ctrl key works. Ctrl+Z undoes and Ctrl+R redoes, calling the methods directly
            // rather than going through CanUndo or CanRedo.
            if ((System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl)))
            {
                if (e.Key == System.Windows.Input.Key.Z)
                {
                    Undo();
                }
                else if (e.Key == System.Windows.Input.Key.R)
                {
                    Redo();
                }
            }
        }

        public void Handle(AngularUnitMessage message)
        {
            this.DefaultAngularUnitChange();
        }

        #endregion

        #region Dialog Launcher

        /// <summary>
        /// The title is set before ShowWindow, which opens the dialog non-modally.
        /// </summary>
        public static void OpenDialog(IWindowManager windowManager, TransformDialogViewModel transformDialogViewModel)
        {
            transformDialogViewModel.DisplayName = Application.Current.TryFindResource("Transform").ToString();
            windowManager.ShowWindow(transformDialogViewModel);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The order is significant: SelectedTab maps tab indices onto these values by position.
        /// </summary>
        public enum TransformOperation
        {
            Move,
            Rotate,
            Scale,
            FromTo,
            Mirror,
            Handles
        }

        public enum ScalingParameter
        {
            Uniform,
            X,
            Y,
            Z
        }

        /// <summary>
        /// Raw tab index. SelectedTab is a cast view of it.
        /// </summary>
        private int _selectedTabIndex;

        private SpinFire.IO.Data.Primitives.Axis _selectedAxisRotation;

        private SpinFire.Graphics.Models.PlaneModel.AxisAlignedPlane _selectedMirrorPlane;

        /// <summary>
        /// Always in radians, whatever unit the user types in.
        /// </summary>
        protected double _rotationAngle;

        private string _rotationAngleInputText;

        private RelativeCoordinateSystemViewModel _fromCoordinateSystem;

        private RelativeCoordinateSystemViewModel _toCoordinateSystem;

        private bool _isCopyChecked;

        protected bool _uniformScalingEnabled;

        /// <summary>
        /// Null outside the span from OnActivate to OnDeactivate. OnContextChanged replaces it with
        /// a fresh instance.
        /// </summary>
        protected AggregateGraphicsTransaction _aggregateTransaction;

        private bool _isGUIEnabled;

        private const float _minimumScaleValue = 0.001f;

        private const float _maximumScaleValue = 1000.0f;

        private const int _sleepTimeInMilliseconds = 1500;

        #endregion
    }
}
