using System.Collections.Generic;
using System.Linq;
using DT = SpinFire.Common.Database.DataTypes;
using HPS;
using SpinFire.Graphics.Managers.Annotations;
using SpinFire.Graphics.Interfaces;
using SpinFire.Common.Types;
using SpinFire.IO.Graphics;
using SpinFire.Visualize;
using SpinFire.Graphics.Models.Paths;
using SpinFire.Graphics.Managers.Application;
using SpinFire.Exchange.PMIPoints.Direct;
using SpinFire.Exchange.PMIPoints.Manufacturing;
using SpinFire.IO.Data.Assembly;
using SpinFire.Graphics.Controllers.Scene;
using SpinFire.Common.Exceptions;
using SpinFire.Common.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Geometry;
using SpinFire.Graphics.Managers.Model;
using SpinFire.Drawing.Color;
using System.Collections.Concurrent;
using SpinFire.Graphics.Managers.Model.ModelPmiItem;
using SpinFire.Graphics.Models.Assembly.Components.Handles;
using SpinFire.Graphics.Models.Assembly.Visualization;
using SpinFire.IO.Data.Assembly.DataTypes;
using SpinFire.Common.Extensions;
using SpinFire.IO.Data.Graphics;
using SpinFire.IO.Data.Visualize;
using SpinFire.Graphics.Controllers.PMI;
using SpinFire.Exchange.PMIPoints.PMIData;
using SpinFire.Graphics.Managers.Pmi;
using SpinFire.IO.Data.Materials;
using SpinFire.Graphics.Managers.Model.ModelGraphicsItem;
using SpinFire.Graphics.Models.CenterLine.EventArgs;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem
    {
        #region Instance Methods
        /// <summary>
        /// Returns whether any state for this item is stated
        /// </summary>
        public bool ItemHasState()
        {
            // Short-circuits in the order listed, so later state checks are skipped as soon as one
            // is true.
            return
                ColorStated() ||
                DropStated() ||
                HideStated() ||
                TransparencyStated() ||
                TextureStated() ||
                FeedbackStated()
            ;
        }
        /// <summary>
        /// True only if the item has at least one state and a style exists at the layer of one of
        /// the given views. An empty views sequence gives false.
        /// </summary>
        public bool ItemHasStateInViews(IEnumerable<RenderView> views)
        {
            // The as-cast gives null for a model of another type; that case counts as having no
            // state.
            AssemblyItemStateModel itemState = GetOrCreateItemStateModel() as AssemblyItemStateModel;
            if (itemState == null) return false;

            // No states, or a null collection, means false without asking the views.
            if (this.ItemStates != null && this.ItemStates.Any())
            {
                foreach (var view in views)
                {
                    if(itemState.StylesExistAtView(view.Layer))
                    { return true; }
                }
            }

            return false;
        }
        /// <summary>
        /// Picks the most specific item from the find result, in a fixed priority. The two
        /// dimension items are used only when they are points. If nothing more specific is set,
        /// asmItem is returned, which may itself be null.
        /// </summary>
        public AssemblyItemModel GetAssemblyItemForState(FindAsmObjResult result)
        {
            if (result.asmCircularVectorDiameterDimension != null &&
    result.asmCircularVectorDiameterDimension.IsPoint())
            {

                return result.asmCircularVectorDiameterDimension;
            }
            else if (result.asmPartialCircleCenterline != null && result.asmPartialCircleCenterline.IsPoint())
            {
                return result.asmPartialCircleCenterline;
            }
            else if (result.assemblyItemContour != null)
            {
                return result.assemblyItemContour;
            }
            else if (result.asmDimensionLine != null)
            {
                return result.asmDimensionLine;
            }
            else if (result.asmTriDimensionalPmiItem != null)
            {
                return result.asmTriDimensionalPmiItem;
            }
            else if (result.InstancedAssemblyItem != null)
            {
                // Returns the instanced item held inside the wrapper, not the wrapper itself.
                return result.InstancedAssemblyItem.InstancedAssemblyItem;
            }
            else
            {
                return result.asmItem;
            }
        }
        /// <summary>
        /// Returns true if any states or graphics data exists for this item
        /// </summary>
        public bool ItemExist()
        {
            // An item with graphics but no state still counts as existing.
            return ItemHasState() || GraphicsExists();
        }
        /// <summary>
        /// Returns true if states exist in any views for this item, in any state
        /// </summary>
        public bool AnyViewHasState()
        {
            // The state model may be created as a side effect. Only the ALL_VIEWS entry is
            // checked, not each separate view layer.
            AssemblyItemStateModel itemState = GetOrCreateItemStateModel();
            bool result = itemState.StylesExistAtView(RenderParams.ALL_VIEWS);
            return result;
        }

        /// <summary>
        /// Returns true if DropState exists in any views for this item, in any state
        /// </summary>
        public bool AnyViewHasDropState()
        {
            // Only the current view layer and ALL_VIEWS are checked; styles on other views are not
            // seen. The same applies to the other AnyViewHas methods below.
            return (this.ItemStates.DropStateStyleExistsAtView(SceneController.CurrentViewLayer) ||
                this.ItemStates.DropStateStyleExistsAtView(RenderParams.ALL_VIEWS));

        }
        /// <summary>
        /// Returns true if ColorState exists any views for this item, in any state
        /// </summary>
        public bool AnyViewHasColorState()
        {
            // Current view layer or ALL_VIEWS only.
            return (this.ItemStates.ColorStateStyleExistsAtView(SceneController.CurrentViewLayer) ||
                this.ItemStates.ColorStateStyleExistsAtView(RenderParams.ALL_VIEWS));
        }
        /// <summary>
        /// Returns true if HideShowState exists in any views for this item, in any state
        /// </summary>
        public bool AnyViewHasHideShowState()
        {
            // Current view layer or ALL_VIEWS only.
            return (this.ItemStates.HideShowStateStyleExistsAtView(SceneController.CurrentViewLayer) ||
                this.ItemStates.HideShowStateStyleExistsAtView(RenderParams.ALL_VIEWS));
        }
        /// <summary>
        /// Returns true if TransparencyState exists in any views for this item, in any state
        /// </summary>
        public bool AnyViewHasTransparencyState()
        {
            return (this.ItemStates.TransparencyStateStyleExistsAtView(SceneController.CurrentViewLayer) ||
                this.ItemStates.TransparencyStateStyleExistsAtView(RenderParams.ALL_VIEWS));
        }
        /// <summary>
        /// Returns true if any states exist at the current view for this item
        /// </summary>
        public bool CurrentViewHasState()
        {
            // stream the item states for the current view layer and determines if any states are styled in the current view
            return this.ItemStates.Any(itemState =>
                itemState != null &&
                itemState.GetViewStateStylesWithState().Any(kvp =>
                    (kvp.Key == SceneController.CurrentViewLayer || kvp.Key == RenderParams.ALL_VIEWS) &&
                    kvp.Value.GetStylesAssignedTo().Any(style =>
                        (style.StyleAssigned & kvp.Value.GetNativeState()) != 0)
                )
            );
        }
        /// <summary>
        /// Returns true if any Feedback state exists in any views for this item
        /// </summary>
        public bool AnyViewHasFeedbackState()
        {
            return (this.ItemStates.FeedbackStateStyleExistsAtView(SceneController.CurrentViewLayer) ||
                this.ItemStates.FeedbackStateStyleExistsAtView(RenderParams.ALL_VIEWS));
        }
        /// <summary>
        /// Returns true if any Texture state exists in any views for this item
        /// </summary>
        public bool AnyViewHasTextureState()
        {
            return (this.ItemStates.TextureStateStyleExistsAtView(SceneController.CurrentViewLayer) ||
                this.ItemStates.TextureStateStyleExistsAtView(RenderParams.ALL_VIEWS));
        }
        /// <summary>
        /// Whether this item or any ancestor items have custom display states.
        /// </summary>
        public bool HasInheritedCustomStates()
        {
            // Only custom color is tested, on this item first and then on each ancestor. The walk
            // stops at the first hit, so at most depth-of-tree checks are made.
            bool retVal = HasCustomColor();
            AssemblyItemModel parent = this.Parent;
            while (parent != null && retVal == false)
            {
                retVal = retVal || parent.HasCustomColor();
                parent = parent.Parent;
            }
            return retVal;
        }

        /// <summary>
        /// Whether this item or any ancestor items have custom display states.
        /// </summary>
        public bool HasInheritedCustomTransparency()
        {
            // Checks this item, then each ancestor, and stops at the first one with custom
            // transparency.
            bool retVal = HasCustomTransparency();
            AssemblyItemModel parent = this.Parent;
            while (parent != null && retVal == false)
            {
                retVal = retVal || parent.HasCustomTransparency();
                parent = parent.Parent;
            }
            return retVal;
        }

        /// <summary>
        /// Whether this item or any ancestor items have custom visibility states.
        /// </summary>
        public bool HasInheritedCustomHideShowState()
        {
            // A hide state anywhere up the chain makes this true, even if this item itself has
            // none.
            bool retVal = HasCustomHide();
            AssemblyItemModel parent = this.Parent;
            while (parent != null && retVal == false)
            {
                retVal = retVal || parent.HasCustomHide();
                parent = parent.Parent;
            }
            return retVal;
        }

        /// <summary>
        /// Whether this item or any ancestor items have drop states.
        /// </summary>
        public bool HasInheritedCustomDropState()
        {
            // Walks up from this item and stops at the first drop state found.
            bool retVal = HasDropState();
            AssemblyItemModel parent = this.Parent;
            while (parent != null && retVal == false)
            {
                retVal = retVal || parent.HasDropState();
                parent = parent.Parent;
            }
            return retVal;
        }

        /// <summary>
        /// Whether this item or any ancestor items have custom texture states.
        /// </summary>
        public bool HasInheritedTextureState()
        {
            // Walks up from this item and stops at the first custom texture found.
            bool retVal = HasCustomTexture();
            AssemblyItemModel parent = this.Parent;
            while (parent != null && retVal == false)
            {
                retVal = retVal || parent.HasCustomTexture();
                parent = parent.Parent;
            }
            return retVal;
        }

        #endregion

        #region Public Methods

        public bool IsValidForCompare()
        {
            // Both conditions must hold. The segment_exists flag is only read when section
            // comparison is valid.
            return (IsValidForSectionComparison() && _item.Get<bool>("segment_exists"));
        }

        #endregion
    }
}
