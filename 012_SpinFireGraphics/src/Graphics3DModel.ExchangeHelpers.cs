using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        /// <summary>The last mouse position in the view control: where the cursor cross is drawn when no point is given.</summary>
        private HPS.Point _cursorCenterPoint;

        /// <summary>The top-level items of aggregated models, kept hidden at startup when construction geometry is aggregated.</summary>
        private readonly List<AssemblyItemModel> _aggregateModels = new List<AssemblyItemModel>();

        /// <summary>The store the section-cut geometry is opened in as a document for export.</summary>
        public HPS.CxlDatabase Database { get; } = new HPS.CxlDatabase();

        /// <summary>The session the exported documents are opened in.</summary>
        public HPS.CxlSession DatakitSession { get; } = new HPS.CxlSession();

        /// <summary>The key path of the selected view's section-cut geometry; with <paramref name="toView"/> up to the view's segment.</summary>
        private HPS.KeyPath GetCutGeometryPath(bool toView)
        {
            var path = new HPS.KeyPath(new HPS.Key[] { SelectedGraphics3DView.SectionCutGeometrySegmentKey });
            return toView ? path.PushBack(SelectedGraphics3DView.SegmentKey) : path;
        }

        /// <summary>After a layout change: the overlays (axis triad, navigation cube) are set up in the new layout's views.</summary>
        private void PromptForViewImprovements() => UpdateGraphicsViewOverlays();

        /// <summary>Whether the parent of the item, when it carries options of its own, is selected (highlighted).</summary>
        private static bool GetParentIsSelected(AssemblyItemModel item, bool parentHasOptions) =>
            parentHasOptions && (item.Parent?.IsHighlighted ?? false);

        /// <summary>The matrix the item's Exchange entity is placed with: its net modelling matrix.</summary>
        public static Matrix4x4D GetFlipMatrix(AssemblyItemModel item) => MatrixConversions.ToMatrix4x4D(item.NetModellingMatrix);

        /// <summary>Colour and placement of the Exchange entities of the rebuilt (illustration) tree.</summary>
        private static class Hoops
        {
            /// <summary>Makes the component that carries the entity's colour: an instance holding the entity.</summary>
            public static bool GetSpecularColorAspectEntity(IntPtr entity, ref IntPtr aspectEntity, ref string volatileID) =>
                ExchangeBranchBuilder.Build(entity, new[] { entity }, out aspectEntity, out volatileID);

            public static bool SetEntityMatrix(IntPtr entity, Matrix4x4D matrix, ref string volatileID) =>
                ExchangeComponent.SetMatrix(entity, MatrixConversions.ToMatrixKit(matrix), ref volatileID);
        }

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
