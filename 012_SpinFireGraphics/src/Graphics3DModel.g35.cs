using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        /// <summary>The last mouse position in the view control: where the cursor cross is drawn when no point is given.</summary>
        private HPS.Point _cursorCenterPoint;

        /// <summary>The top-level items of aggregated models, kept hidden at startup when construction geometry is aggregated.</summary>
        private readonly List<AssemblyItemModel> _aggregateModels = new List<AssemblyItemModel>();

        /// <summary>
        /// Finds the view item of the component under the parent (by its id when one is given)
        /// and reloads its keys from the component.
        /// </summary>
        private static bool Reload(HPS.Component component, AssemblyBranchItemModel parent, out ViewItemModel viewItemModel, string id)
        {
            if (!GetItemFromData(component, parent, out viewItemModel, id))
                return false;
            viewItemModel.ReloadComponent();
            return true;
        }

        /// <summary>
        /// Stores a startup value of the item in the geometry data, on the item's state (made
        /// when missing): a bool is its invisibility; <paramref name="setter"/> stores any other value.
        /// </summary>
        private static void SetState<T>(AssemblyItemModel assemblyItemModel, GeometryData geometryData, ref T value,
            Action<AssemblyItemModel, AssemblyItemState, T> setter)
        {
            if (!geometryData.AssemblyItemStatesByAssemblyItemModel.TryGetValue(assemblyItemModel, out var state))
            {
                state = new AssemblyItemState();
                geometryData.AssemblyItemStatesByAssemblyItemModel.Add(assemblyItemModel, state);
            }
            if (value is bool isInvisible)
                state.IsInvisible = isInvisible;
            setter(assemblyItemModel, state, value);
        }
    }
}
