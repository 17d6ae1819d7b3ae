/*
 * Abstract base for pick-to-focus operators, built on HPS.SelectOperator and exposing the
 * IMarkupOperatorManager members that the information panel uses. Subclasses put a prompt key in
 * _informationMessageResourceKey. On attach, this class asks on the UI thread for a panel with
 * that key unless one is already set. The panel comes back through the explicit
 * SetInformationPanel, and detach closes it. Escape, and the interface's Stop, both go to the
 * virtual Stop, which subclasses override to end the operation. Most of the interface properties
 * here return fixed values.
 */
using System;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Focus
{
    /// <summary>
    /// Base class for on-screen operators that focus the camera on a picked entity.
    /// </summary>
    public abstract class FocusOperator : HPS.SelectOperator, IMarkupOperatorManager
    {
        protected readonly IEventAggregator _events;
        protected readonly InteractiveCanvas _interactiveCanvas;
        protected readonly InteractiveView _interactiveView;
        /// <summary>
        /// Null until SetInformationPanel is called. Attach checks it for null before asking for a
        /// panel, and detach does so before closing one.
        /// </summary>
        protected IMeasurementInformationPanel _informationPanel;

        /// <summary>
        /// Set by subclass constructors. It is passed as the prompt key in the panel request made
        /// on attach.
        /// </summary>
        protected string _informationMessageResourceKey;

        public virtual string MeasurementDisplayNameResourceKey
        {
            get
            {
                // Strips a trailing "Operator", plus any generic arity suffix, from the runtime
                // type name. For example, "FocusOnPartOperator" gives "FocusOnPart" and
                // "SomeOperator`1" gives "Some"; a name that does not end in Operator comes back
                // unchanged.
                return Regex.Replace(this.GetType().Name, @"Operator(`\d+)?$", string.Empty);
            }
        }

        private MarkupOperatorOptions _options;
        public MarkupOperatorOptions Options
        {
            get { return _options; }
            // Nothing in this class assigns it, so it stays null unless a subclass sets it.
            protected set { _options = value; }
        }

        public bool ShowOptions
        {
            get
            {
                // Options appear only when a subclass has set them.
                return this.Options != null;
            }
        }

        protected virtual bool UpdateInformationMessages
        {
            get
            {
                return false;
            }
        }

        public bool IsLockToolChecked
        {
            get
            {
                // IsLockToolVisible is fixed at false here, so this property is always false and
                // the panel is never read.
                return this.IsLockToolVisible && _informationPanel != null && _informationPanel.IsLockToolChecked;
            }
        }

        public bool IsLockToolVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Null means not set. The value is only stored and returned.
        /// </summary>
        private bool? _lockEnable;
        public bool? IsLockToolEnabled
        {
            get
            {
                return _lockEnable;
            }
            set
            {
                _lockEnable = value;
            }
        }

        public bool HyperlinkIsVisible 
        {
            get
            {
                return false;
            }
        }

        public string DisplayNamePostfixResourceKey
        {
            get
            {
                return null;
            }
        }

        public bool IsConnectedTo3DModel
        {
            get
            {
                // True only for a 3D document. This reads GraphicsModel, so the canvas passed to
                // the constructor must not be null.
                return _interactiveCanvas.GraphicsModel.Type == DocumentType.Document3D;
            }
        }

        public bool LockInformationPanel
        {
            get
            {
                return false;
            }
        }

        public bool IsUsedForMeasurement
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the focus operation.
        /// </summary>
        protected virtual void Stop()
        {
        }

        /// <summary>
        /// Called when the escape/cancel key is pressed.
        /// </summary>
        /// <param name="in_state">Struct containing information about the current keyboard state, including the key that was pressed.</param>
        public override bool OnKeyDown(KeyboardState in_state)
        {
            // Escape is consumed here after Stop runs; every other key goes to the base handler.
            if (in_state.GetKeyState(KeyboardCode.Escape))
            {
                Stop();
                return true;
            }

            return base.OnKeyDown(in_state);
        }

        /// <summary>
        /// Called when the mouse button is pressed down.
        /// </summary>
        /// <param name="in_state">Struct containing information about the current mouse state, including the location the button was pressed at.</param>
        public override bool OnMouseDown(MouseState in_state)
        {
            // The base selection runs, but false is returned, so the press is reported as
            // unhandled.
            base.OnMouseDown(in_state);

            return false;
        }

        /// <summary>
        /// Called when the View is attached to the operator manager.
        /// </summary>
        /// <param name="in_attached_view">View being attached.</param>
        public override void OnViewAttached(HPS.View in_attached_view)
        {
            base.OnViewAttached(in_attached_view);

            // The panel is UI, so the check and the request run on the UI thread. The null check
            // there stops a second request when a panel is already registered.
            Execute.OnUIThread(() =>
            {
                if (_informationPanel == null)
                {
                    _events.PublishOnUIThread(new ShowMeasurementInformationPanelMessage(this, _informationMessageResourceKey));
                }
            });
        }

        /// <summary>
        /// Called when the View is detached from the operator manager.
        /// </summary>
        /// <param name="in_detached_view">View being detached.</param>
        public override void OnViewDetached(HPS.View in_detached_view)
        {
            base.OnViewDetached(in_detached_view);

            // Closing goes to the UI thread as well, and happens only if a panel was registered.
            Execute.OnUIThread(() =>
            {
                if (_informationPanel != null)
                {
                    _informationPanel.CloseInformationPanel();
                }
            });
        }

        public void NotifyOfHyperlinkChanged()
        {
        }

        protected void SetInformationPanel(IMeasurementInformationPanel informationPanel)
        {
            this._informationPanel = informationPanel;
        }

        /// <summary>
        /// The explicit interface members forward to protected members, so subclasses take part
        /// through Stop and SetInformationPanel.
        /// </summary>
        void IMarkupOperatorManager.SetInformationPanel(IMeasurementInformationPanel informationPanel)
        {
            SetInformationPanel(informationPanel);
        }

        void IMarkupOperatorManager.Stop()
        {
            Stop();
        }

        /// <summary>
        /// The references are stored as given, with no null checks.
        /// </summary>
        protected FocusOperator(Caliburn.Micro.IEventAggregator events, InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
        {
            _events = events;
            _interactiveCanvas = interactiveCanvas;
            _interactiveView = interactiveView;
        }
    }
}
