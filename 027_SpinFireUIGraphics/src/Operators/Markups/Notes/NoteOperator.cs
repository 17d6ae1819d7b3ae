/*
 * Base operator that places a note markup and then turns it into an editable text box.
 * CreateMarkup delegates to the subclass's CreateNote and keeps the result in _noteModel.
 * DrawMarkup then snaps the markup to the cursor through OnMouseMove, which keeps moving it until
 * editing starts. OnFinish clears the text, marks the note as editing and enables IME. After that,
 * OnKeyDown and OnIMEComposition rebuild the note name from committed text plus the pending
 * composition, and Deactivate resets this state.
 */
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Controls.ImmComposition;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Notes.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using System.Windows;
using Application = System.Windows.Application;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using OperatorUtilities = SpinFire.Graphics.Utilities.OperatorUtilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes
{
    public class NoteOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>, ICompositionControl
        where TInteractiveCanvas : InteractiveCanvas 
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// _preText holds committed text and _postText the IME composition still being typed;
        /// UpdateNoteModelName sets the note name to their concatenation, so the composition shows
        /// after the committed text.
        /// </summary>
        private string _preText, _postText;
        /// <summary>
        /// Guards the RedrawTextBox calls made from OnFinish, OnKeyDown and DisableIME.
        /// </summary>
        private readonly object _stringLocker = new object();
        
        protected const string ClickOnSceneOrEnterCoordinatesToPlaceNoteResourceKey = "ClickOnSceneOrEnterCoordinatesToPlaceNote";

        protected NoteModel _noteModel;

        public override bool ShowMeasurementInformationPanel
        {
            // An explicitly set value wins; while it is unset, the graphics model's
            // ShowNoteInformationPanel setting applies.
            get => _showMeasurementInformationPanel ?? InteractiveCanvas.GraphicsModel.ShowNoteInformationPanel;
            protected set => _showMeasurementInformationPanel = value;
        }

        protected Rect CaretRect
        {
            get
            {
                if (_noteModel == null)
                {
                    return new Rect();
                }

                var endCharacterRect = _noteModel.GetEndCharacterRect(_interactiveViewActivatedMeasurement.GraphicsView);
                // Clamps the end-character rectangle to the view control's bounds, (0,0) to
                // (Width,Height), so the caret reported through ICompositionControl stays inside
                // the view.
                Math3DUtilities.LimitWithin(ref endCharacterRect, new Point(0, 0), new Point(InteractiveCanvas.GraphicsModel.ViewControl.Width, InteractiveCanvas.GraphicsModel.ViewControl.Height));

                return endCharacterRect;
            }
        }

        Rect ICompositionControl.CaretRect => CaretRect;

        /// <summary>
        /// Subclasses override this. A null result leaves _noteModel null, which makes key and IME
        /// input ignored and makes CheckWhetherMarkupCanBeCreated return false.
        /// </summary>
        protected virtual NoteModel CreateNote(in Point3D initialPoint)
        {
            return null;
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            _noteModel = CreateNote(in initialPoint);

            return _noteModel;
        }

        private void UpdateNoteModelName()
        {
            // For example, committed "Hel" with composition "lo" gives the name "Hello".
            _noteModel.Name = _preText + _postText;
        }

        protected override void DrawMarkup(HPS.Point? initialPoint = null)
        {
            base.DrawMarkup(initialPoint);

            if (SelectedItem == null)
            {
                return;
            }

            var lastMouseMovePoint = new Point();
            
            // The cursor position is read on the UI thread and passed to OnMouseMove, so the new
            // markup moves to the cursor without waiting for a mouse event.
            Execute.OnUIThread(() =>
            {
                lastMouseMovePoint = WindowsUtilities.GetMousePosition(InteractiveCanvas.GraphicsModel.GraphicsRegion);
            });
            
            OnMouseMove(lastMouseMovePoint);
        }

        protected override bool OnFinish()
        {
            _preText = string.Empty;
            _postText = string.Empty;

            UpdateNoteModelName();
            
            _noteModel.IsEditing = true;

            lock (_stringLocker)
            {
                _noteModel.RedrawTextBox();
            }

            UpdateGraphicsViews();

            InteractiveCanvas.GraphicsModel.ViewControl.EnableIME(this);
            
            return false;
        }

        public override bool OnKeyDown(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator, KeyboardState keyboardState)
        {
            base.OnKeyDown(graphicsViewMarkupOperator, keyboardState);
            
            // When there is no note or a drag is in progress, keys are ignored; like every path in
            // this method, this returns false.
            if (_noteModel == null || Dragging)
            {
                return false;
            }

            // Return without Control ends editing. With the lock tool off the measurement is
            // cancelled; otherwise it is stopped, IME is disabled and the note reference is
            // dropped. Control+Return falls through and is translated as text.
            if (keyboardState.GetKeyState(KeyboardCode.Return) && !keyboardState.GetModifierKeys().Control())
            {
                if (!IsLockToolChecked)
                {
                    CancelMeasurement();
                }
                else
                {
                    StopMeasurement();
                    DisableIME();
                    _noteModel = null;
                }
                
                return false;
            }

            if (keyboardState.GetKeyboardCodeCount() <= 0)
                return false;

            // Backspace removes one character from the committed text only, so "abc" becomes "ab";
            // when the committed text is empty, nothing changes.
            if (keyboardState.GetKeyboardCodes()?.Last() == KeyboardCode.Backspace)
            {
                if (!string.IsNullOrEmpty(_preText))
                {
                    _preText = _preText.Substring(0, _preText.Length - 1);
                    UpdateNoteModelName();

                    lock (_stringLocker)
                    {
                        _noteModel.RedrawTextBox();
                    }

                    UpdateGraphicsViews();
                }

                return false;
            }

            var char2Append = string.Empty;

            // Control+V, under either V key code, appends clipboard text read on the dispatcher
            // thread; when the clipboard holds no text, char2Append stays empty.
            if (keyboardState.GetModifierKeys().Control() && keyboardState.GetKeyboardCodes()?.Last() is KeyboardCode.KeyV or KeyboardCode.KeyVL)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (Clipboard.ContainsText())
                    {
                        char2Append = Clipboard.GetText();
                    }
                });
            }
            else
            {
                // Any other key is translated from its last key code using Shift, Alt and
                // CapsLock; the fourth flag is true only for Control+Return.
                char2Append = OperatorUtilities.VirtualKeyCodeToUnicode((uint)keyboardState.GetKeyboardCodes()!.Last(), keyboardState.GetModifierKeys()!.Shift(), keyboardState.GetModifierKeys()!.Alt(), keyboardState.GetModifierKeys()!.Control() && keyboardState.GetKeyboardCodes()!.Last() == KeyboardCode.Return, keyboardState.GetModifierKeys()!.CapsLock());
            }


            // Keys that translate to no text leave the note unchanged.
            if (string.IsNullOrEmpty(char2Append))
            {
                return false;
            }

            // New text goes to the committed part, and any pending composition still follows it.
            _preText += char2Append;
            UpdateNoteModelName();

            lock (_stringLocker)
            {
                _noteModel.RedrawTextBox();
            }

            UpdateGraphicsViews();
            
            return false;
        }

        /// <summary>
        /// Converts the pixel position into the markup space through the selected view's key path
        /// and translates the markup by the change since _lastPoint. For example, moving from
        /// (1,1,0) to (3,2,0) translates it by (2,1,0). It does nothing for typed-coordinate
        /// markups or while editing.
        /// </summary>
        public bool OnMouseMove(Point eventPoint)
        {
            if (MarkupModel == null || IsNonAnchorCoordinateDefinedMarkup)
            {
                return false;
            }

            if (_noteModel is { IsEditing: true })
            {
                return false;
            }

            var newMouseMovePoint = new HPS.Point((float)eventPoint.X, (float)eventPoint.Y, 0);
            InteractiveCanvas.GraphicsModel.SelectedGraphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Pixel, newMouseMovePoint, _markupSpace, out HPS.Point newMarkupPoint);

            var translationVector = newMarkupPoint - _lastPoint;
            MarkupModel.Translate(translationVector.x, translationVector.y, translationVector.z);

            _lastPoint = newMarkupPoint;
            
            InteractiveCanvas.GraphicsModel.HideMeasurementPopup();

            UpdateGraphicsViews();
            
            return true;
        }

        public override bool OnIMEComposition(string compositionResult, string composition)
        {
            lock (this)
            {
                if (_noteModel == null || Dragging)
                {
                    return false;
                }
                
                // A finished composition is appended to the committed text, while the current
                // composition replaces _postText rather than adding to it.
                _preText += compositionResult;
                _postText = composition;
                UpdateNoteModelName();

                _noteModel.RedrawTextBox();
                InteractiveCanvas.GraphicsModel.ViewControl.UpdateIMEWindow();
        
                UpdateGraphicsViews();

                return true;
            }
        }

        protected override void Deactivate()
        {
            // DisableIME dereferences _noteModel, so it runs only when a note exists.
            if (_noteModel != null)
            {
                DisableIME();
            }

            base.Deactivate();

            // Cleared after base.Deactivate so the next note starts with no text.
            _noteModel = null;
            _preText = string.Empty;
            _postText = string.Empty;
        }

        private void DisableIME()
        {
            InteractiveCanvas.GraphicsModel.ViewControl.DisableIME();

            _noteModel.IsEditing = false;

            if (IsNonAnchorCoordinateDefinedMarkup)
            {
                IsNonAnchorCoordinateDefinedMarkup = false;
            }

            lock (_stringLocker)
            {
                _noteModel.RedrawTextBox();
            }
        }

        protected override bool CheckWhetherMarkupCanBeCreated()
        {
            // A note whose text is empty or whitespace fails this check, as does any note while
            // dragging.
            return _noteModel != null && !Dragging && !string.IsNullOrWhiteSpace(_noteModel.Name);
        }

        public virtual void AddCoordinateDefinedMarkup(HPS.Point inputPoint)
        {
        }

        protected override MarkupOperatorOptions InitializeOptionsInstance()
        {
            // Options are chosen by runtime type, in order. Surface3DNoteOperator and both
            // Note2DOperator cases come first because they would also match the general
            // NoteOperator cases below. Other type arguments get null.
            return this switch
            {
                Surface3DNoteOperator surface3DNoteOperator => new Surface3DNoteOperatorOptions(surface3DNoteOperator),
                Note2DOperator<Interactive3DCanvas, Interactive3DView> note2DOperatorOnInteractive3DCanvas => new NoteOperator2DFor3DModelOptions(note2DOperatorOnInteractive3DCanvas),
                Note2DOperator<Interactive2DCanvas, Interactive2DView> note2DOperatorOnInteractive2DCanvas => new NoteOperator2DFor2DModelOptions(note2DOperatorOnInteractive2DCanvas),
                NoteOperator<Interactive3DCanvas, Interactive3DView> note3DOperatorOnInteractive3DCanvas => new NoteOperator3DOptions(note3DOperatorOnInteractive3DCanvas),
                NoteOperator<Interactive2DCanvas, Interactive2DView> note2DOperatorOnInteractive2DCanvas => new NoteOperator2DOptions(note2DOperatorOnInteractive2DCanvas),
                _ => null
            };
        }

        /// <summary>
        /// World is the default markup space; Note2DOperator passes Window instead.
        /// </summary>
        public NoteOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas, Coordinate.Space markupSpace = Coordinate.Space.World)
            : base(events, interactiveCanvas, markupSpace)
        {
            MeasurementDisplayNameResourceKey = "Note";
        }
    }
}
