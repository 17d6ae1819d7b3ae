/*
 * Changes the render mode of a list of assembly items and can undo that change. The constructor
 * copies the list, records each item's current mode, and publishes a RenderModeMessage for the new
 * mode. Redo sets the new mode on every item and publishes it again. Undo restores the recorded
 * modes and publishes one of them.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Transactions
{
    public class AssemblyItemRenderModeTransaction : Transaction
    {
        public override TransactionType TransactionType => TransactionType.ChangeRenderMode;

        private readonly GraphicsModel _graphicsModel;
        private readonly List<AssemblyItemModel> _assemblyModels;
        private readonly Dictionary<AssemblyItemModel, RenderMode> _oldRenderModes;
        private readonly RenderMode _newRenderMode;
        private readonly bool _isEntireModel;

        public override Transaction Undo()
        {
            // The message carries one mode, so the first item whose old mode was recorded decides
            // it: with items A (Shaded) and B (Wireframe), the message says Shaded.
            RenderMode? lastRenderMode = null;
            foreach (var assemblyItemModel in _assemblyModels)
            {
                if (_oldRenderModes.TryGetValue(assemblyItemModel, out var oldRenderMode))
                {
                    assemblyItemModel.SetRenderMode(oldRenderMode);
                    if (!lastRenderMode.HasValue)
                    {
                        lastRenderMode = oldRenderMode;
                    }
                }
            }

            // With an empty item list nothing is restored and no message is sent.
            if (lastRenderMode.HasValue)
            {
                _graphicsModel.Events.PublishOnUIThread(new RenderModeMessage(lastRenderMode.Value, _isEntireModel));
            }

            return this;
        }

        public override Transaction Redo()
        {
            _assemblyModels.Apply(SetRenderMode);
            _graphicsModel.Events.PublishOnUIThread(new RenderModeMessage(_newRenderMode, _isEntireModel));

            return this;
        }

        private void SetRenderMode(AssemblyItemModel a)
        {
            a.SetRenderMode(_newRenderMode);
        }

        public AssemblyItemRenderModeTransaction(GraphicsModel graphicsModel, List<AssemblyItemModel> assemblyModels, RenderMode newRenderMode, bool isEntireModel = false)
        {
            _graphicsModel = graphicsModel;
            // The list is copied so that later edits to the caller's list do not change what Undo
            // and Redo touch.
            _assemblyModels = new List<AssemblyItemModel>(assemblyModels);
            _newRenderMode = newRenderMode;
            _isEntireModel = isEntireModel;
            _oldRenderModes = new Dictionary<AssemblyItemModel, RenderMode>();

            foreach (var assemblyModel in _assemblyModels)
            {
                var navAid = assemblyModel.Graphics3DModel.GetRenderModeForAssemblyItem(assemblyModel);
                // An item with no mode of its own is recorded with the model's default.
                // Dictionary.Add throws if the same item appears twice in the list.
                _oldRenderModes.Add(assemblyModel, navAid ?? assemblyModel.Graphics3DModel.DefaultRenderMode);
            }

            // The constructor only publishes; it never calls SetRenderMode, so the items keep
            // their mode until Redo runs.
            graphicsModel.Events.PublishOnUIThread(new RenderModeMessage(newRenderMode, _isEntireModel));
        }
    }
}
