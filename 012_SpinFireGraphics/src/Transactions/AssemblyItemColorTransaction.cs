/*
 * Records a front or back color change on an assembly item so that it can be undone and redone.
 * Undo walks a caller-supplied dictionary and puts back the previous color of every item in it.
 * Redo sets the new color on the single item given to the constructor. After a front color change,
 * the section profile color and the profile faces are refreshed as well. Both paths call the base
 * method last.
 */
using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;

namespace SpinFire.Graphics.Transactions
{
    public class AssemblyItemColorTransaction : Transaction
    {
        private readonly SegmentStateStyle.StyleType _styleType;
        private readonly AssemblyItemModel _assemblyItemModel;
        private readonly Color? _newColor;
        private readonly Graphics3DModel _graphics3DModel;
        private readonly Graphics3DView _graphics3DView;
        /// <summary>
        /// Maps each item touched by the change to the color it had before; a null value is passed
        /// to the setter unchanged.
        /// </summary>
        private readonly Dictionary<AssemblyItemModel, Color?> _colorStatesDiffByAssemblyItemModel;

        public override TransactionType TransactionType => TransactionType.ChangeColor;

        public override Transaction Undo()
        {
            foreach (var kvp in _colorStatesDiffByAssemblyItemModel)
            {
                // Only FrontColor and BackColor are handled; for any other style type no color is
                // changed, but base Undo still runs.
                switch (_styleType)
                {
                    case SegmentStateStyle.StyleType.FrontColor:
                        _graphics3DModel.SetFrontColorForAssemblyItem(kvp.Key, kvp.Value, false, _graphics3DView);
                        // The section profile and the profile faces are refreshed after the front
                        // color is set, so that cut faces take on the restored color;
                        // ShowProfileFaces is re-applied with its current value.
                        _assemblyItemModel.UpdateSectionProfileColor();
                        _graphics3DModel.SetShowProfileFaces(_graphics3DModel.SectionCutModel.ShowProfileFaces, false);
                        break;

                    case SegmentStateStyle.StyleType.BackColor:
                        _graphics3DModel.SetBackColorForAssemblyItem(kvp.Key, kvp.Value, false, _graphics3DView);
                        break;
                }
            }

            base.Undo();
            return this;
        }

        public override Transaction Redo()
        {
            switch (_styleType)
            {
                case SegmentStateStyle.StyleType.FrontColor:
                    // Redo touches only the transaction's own item, whereas Undo restores every
                    // entry in the dictionary.
                    _graphics3DModel.SetFrontColorForAssemblyItem(_assemblyItemModel, _newColor, false, _graphics3DView);
                    _assemblyItemModel.UpdateSectionProfileColor();
                    _graphics3DModel.SetShowProfileFaces(_graphics3DModel.SectionCutModel.ShowProfileFaces, false);
                    break;

                case SegmentStateStyle.StyleType.BackColor:
                    _graphics3DModel.SetBackColorForAssemblyItem(_assemblyItemModel, _newColor, false, _graphics3DView);
                    break;
            }

            base.Redo();
            return this;
        }

        public AssemblyItemColorTransaction(AssemblyItemModel assemblyItemModel, SegmentStateStyle.StyleType styleType, Color? newColor, Graphics3DView graphics3DView, Dictionary<AssemblyItemModel, Color?> colorStatesDiffByAssemblyItemModel)
        {
            _assemblyItemModel = assemblyItemModel;
            _styleType = styleType;
            _newColor = newColor;
            _graphics3DView = graphics3DView;
            // The 3D model is not passed in; it is taken from the view.
            _graphics3DModel = _graphics3DView.GraphicsModel as Graphics3DModel;
            _colorStatesDiffByAssemblyItemModel = colorStatesDiffByAssemblyItemModel;
        }
    }
}
