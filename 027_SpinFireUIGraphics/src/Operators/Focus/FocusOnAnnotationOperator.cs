using System;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Operators.Focus;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Focus
{
    /// <summary>
    /// Provides functionality to focus the camera on annotations and annotation planes of a 3D model using highlight operator on-screen.
    /// </summary>
    public class FocusOnAnnotationOperator : Focus3DOperator
    {
        /// <summary>
        /// Backs FocusType, which picks the prompt text, the display name and whether a pick
        /// focuses the annotation itself or its plane.
        /// </summary>
        private FocusType tf;
        public FocusType FocusType
        {
            get
            {
                return this.tf;
            }

            set
            {
                this.tf = value;
            }
        }

        public override string MeasurementDisplayNameResourceKey
        {
            get
            {
                // Any FocusType other than AnnotationPlane falls back to the annotation display
                // name.
                switch (this.FocusType)
                {
                    case FocusType.Annotation:
                        return "FocusOnPMIAnnotation";
                    case FocusType.AnnotationPlane:
                        return "FocusOnAnnotationPlane";
                    default:
                        return "FocusOnPMIAnnotation";
                }
            }
        }

        #region Operator Overrides

        /// <summary>
        /// Called when the View is attached to the operator manager.
        /// </summary>
        /// <param name="in_attached_view">View being attached.</param>
        public override void OnViewAttached(View in_attached_view)
        {
            // The prompt key is chosen on the UI thread before the panel is requested, so a
            // FocusType set after construction still reaches the panel text; the base attach runs
            // after it, so its own request finds the panel already shown with this key.
            Execute.OnUIThread(() =>
            {
                switch (this.FocusType)
                {
                    case FocusType.Annotation:
                        _informationMessageResourceKey = "PickAnnotationYouWantToFocusOn";
                        break;
                    case FocusType.AnnotationPlane:
                        _informationMessageResourceKey = "PickAnnotationPlaneYouWantToFocusOn";
                        break;
                }

                // The panel is only requested while none has been handed back through
                // SetInformationPanel, so attaching twice shows one panel.
                if (_informationPanel == null)
                {
                    _events.PublishOnUIThread(new ShowMeasurementInformationPanelMessage(this, _informationMessageResourceKey));
                }
            });

            base.OnViewAttached(in_attached_view);
        }

        /// <summary>
        /// Called when a mouse button is pressed down. Focuses on the annotation picked with the left mouse button.
        /// </summary>
        /// <param name="mouseState">Struct containing information about the current mouse state, including the location the button was pressed at.</param>
        public override bool OnMouseDown(MouseState mouseState)
        {
            // Only a left press picks; other buttons return false so other operators can handle
            // them.
            if (!mouseState.GetButtons().Left())
            {
                return false;
            }

            // The base select operator fills the active selection that the loop below walks.
            base.OnMouseDown(mouseState);

            SelectionResultsIterator iter = GetActiveSelection().GetIterator();

            while (iter.IsValid())
            {
                SelectionItem sel_item = iter.GetItem();

                KeyPath selected_path;
                Key selected_item;
                // Items that give no path or no selected key are skipped rather than ending the
                // search.
                if (!sel_item.ShowPath(out selected_path) || !sel_item.ShowSelectedItem(out selected_item))
                {
                    iter.Next();
                    continue;
                }

                Component comp = _interactive3DCanvas.Graphics3DModel.GetComponentFromKey(selected_item);
                AnnotationItemModel annotation = this._interactive3DCanvas.Graphics3DModel.AnnotationSceneItemModel.GetAnnotationByComponent(comp);

                // The first selected item that maps to an annotation wins; later items are never
                // looked at.
                if (annotation != null)
                {
                    // If referenced model type is CAD graphics view, activate the model
                    if (annotation.AssemblyItemModel != null && annotation.AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.View)
                    {
                        _interactive3DCanvas.Graphics3DModel.Events.PublishOnUIThread(new CADViewMessage(annotation.AssemblyItemModel as ViewItemModel));
                    }
                    else
                    {
                        switch (this.FocusType)
                        {
                            case FocusType.Annotation:
                                _interactive3DCanvas.Graphics3DModel.Focus(annotation);
                                break;
                            case FocusType.AnnotationPlane:
                                _interactive3DCanvas.Graphics3DModel.FocusOnPlane(annotation);
                                break;
                        }
                    }

                    // Focus mode ends after any annotation hit, including the CAD view branch that
                    // publishes a message instead of moving the camera.
                    _interactive3DCanvas.CancelFocus();
                    return true;
                }

                iter.Next();
            }

            // No annotation under the cursor leaves the operator active so the user can pick
            // again.
            return false;
        }

        #endregion

        public FocusOnAnnotationOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
            : base(events, interactive3DCanvas, interactive3DView)
        {
            this._informationMessageResourceKey = "PickAnnotationYouWantToFocusOn";
        }
    }
}
