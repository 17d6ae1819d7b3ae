/*
 * Focuses the 3D camera on the assembly item under a left click. OnMouseDown picks with face
 * selectability briefly switched on, then walks the selection results in order, turning each
 * picked key into a component and then an assembly item. The first item that resolves is focused
 * and the view redrawn. After any left click, whether or not an item was found, CancelFocus runs
 * and the method returns false.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Focus
{
    /// <summary>
    /// Provides functionality to focus the camera on an assembly part.
    /// </summary>
    public class FocusOnPartOperator : Focus3DOperator
    {
        /// <summary>
        /// Called when a mouse button is pressed down. Focuses on the part picked with the left mouse button.
        /// </summary>
        /// <param name="in_state">The state of the mouse when the event was triggered.</param>
        public override bool OnMouseDown(MouseState in_state)
        {
            // Only the left button picks; any other button is left unhandled.
            if (!in_state.GetButtons().Left())
            {
                return false;
            }

            // The lock keeps the push, the base selection and the pop together, so other code that
            // holds the same lock object never sees the face-enabled selectability that is pushed
            // here.
            lock (_interactive3DView.Graphics3DView.SelectabilityLockObject)
            {
                // Pushes the view's DisabledSelectability with faces set to On, so the base
                // selection picks with that setting; PopSelectability then restores the previous
                // one.
                _interactive3DView.Graphics3DView.PushSelectability(GraphicsView.DisabledSelectability.SetFaces(Selectability.Value.On));

                base.OnMouseDown(in_state);
                _interactive3DView.Graphics3DView.PopSelectability();
            }

            // Results are taken in iterator order; an item that has no path or no selected key is
            // skipped.
            SelectionResultsIterator iter = GetActiveSelection().GetIterator();
            while (iter.IsValid())
            {
                SelectionItem sel_item = iter.GetItem();

                KeyPath selected_path;
                Key selected_item;
                if (!sel_item.ShowPath(out selected_path) || !sel_item.ShowSelectedItem(out selected_item))
                {
                    iter.Next();
                    continue;
                }

                Component comp = _interactiveCanvas.GraphicsModel.GetComponentFromKey(selected_item);
                // A null result means the pick does not map to an assembly item, and the loop
                // moves on to the next result.
                AssemblyItemModel selected_assembly_item = OperatorUtilities.GetAssemblyItem(
                    selected_item,
                    comp,
                    selected_path,
                    _interactive3DCanvas.Graphics3DModel,
                    _interactive3DCanvas.Graphics3DModel.CurrentSelectionMode, 
                    false, 
                    -1, 
                    false);

                if (selected_assembly_item != null)
                {
                    _interactive3DView.Graphics3DView.FocusOnAssemblyItem(selected_assembly_item);
                    _interactive3DView.Graphics3DView.Update();
                    // Only the first resolved item is focused; the remaining results are ignored.
                    break;
                }
                
                iter.Next();
            }
            
            // This runs even when no result resolved, so a left click that hits nothing still ends
            // with CancelFocus and returns false.
            _interactive3DCanvas.CancelFocus();

            return false;
        }

        public FocusOnPartOperator(Caliburn.Micro.IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
            : base(events, interactive3DCanvas, interactive3DView)
        {
            this._informationMessageResourceKey = "PickPartYouWantToFocusOn";
        }
    }
}
