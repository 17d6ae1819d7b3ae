using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using SpinFire.Common.ColorMapping;
using SpinFire.Common.Containers;
using SpinFire.Common.Events;
using SpinFire.Common.Exceptions;
using SpinFire.Common.Extensions;
using SpinFire.Common.Geometry.Types;
using SpinFire.Common.Graphics;
using SpinFire.Common.Graphics.Types;
using SpinFire.Common.Input;
using SpinFire.Common.Interfaces;
using SpinFire.Common.IO;
using SpinFire.Common.Localize;
using SpinFire.Common.Lod;
using SpinFire.Common.Types;
using SpinFire.Common.Units;
using SpinFire.Controls.Tree2DView.Models;
using SpinFire.Controls.TreeListView;
using SpinFire.Drawing.Color;
using SpinFire.Drawing.Graphics;
using SpinFire.Exchange.PMIPoints;
using SpinFire.Exchange.PMIPoints.Direct;
using SpinFire.Exchange.PMIPoints.Manufacturing;
using SpinFire.Exchange.PMIPoints.Modeled;
using SpinFire.Exchange.PMIPoints.PDTModelData;
using SpinFire.Exchange.PMIPoints.PMIData;
using SpinFire.Exchange.PMIPoints.PMIData.DisplayAssociations;
using SpinFire.Geometry;
using SpinFire.Geometry.Enum;
using SpinFire.Graphics.Controllers.Views;
using SpinFire.Graphics.Helpers;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers.Model.ModelPmiItem;
using SpinFire.Graphics.Managers.Model.ModelPmiItem.Views;
using SpinFire.Graphics.Managers.PerformanceLog;
using SpinFire.Graphics.Models.Assembly.Components.Handles;
using SpinFire.Graphics.Models.Events.Assembly;
using SpinFire.Graphics.Models.Events.Assembly.Material;
using SpinFire.Graphics.Models.Local;
using SpinFire.Graphics.Models.Local.Events;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Paths;
using SpinFire.Graphics.Models.PMIModels.PMI.Event;
using SpinFire.Graphics.Models.Tags;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Assembly.DataTypes;
using SpinFire.IO.Data.Events;
using SpinFire.IO.Data.Exceptions;
using SpinFire.IO.Data.Exceptions.IO;
using SpinFire.IO.Data.Graphics;
using SpinFire.IO.Data.Graphics.DataBlocks.ImportExport;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Markups.PMI;
using SpinFire.IO.Data.Materials;
using SpinFire.IO.Data.Physics;
using SpinFire.IO.Data.Volumes;
using SpinFire.IO.PMI;
using SpinFire.IO.PMI.AnnotationsOverlayData;
using SpinFire.IO.Visualize.Enum;
using DT = SpinFire.Common.Database.DataTypes;
using DTP = SpinFire.Common.Database.PMIDataTypes;
using PMI = SpinFire.Exchange.PMIPoints.PMIData.PMI;
using SpinFire.IO.Data.Assembly.ArbitraryContours;
using SpinFire.IO.Data.PMIData;
using SpinFire.Common.Threads;
using UnitsNet;
using SpinFire.Graphics.Models.Assembly.Events.PreDelete;
using SpinFire.Graphics.Enum;
using SpinFire.Common.OpenProjectAdapter.Enum;
using SpinFire.Graphics.Models.BuildVolume.View;
using SpinFire.Graphics.Models.Views.ArbitrarySelections;
using SpinFire.Graphics.ObjectColors;
using SpinFire.Drawing.Geometry;
using SpinFire.Geometry.Types.Inline;
using SpinFire.Geometry.Enum.GeometricConstruction;
using SpinFire.IO.Data.PMIData.PMI4D;
using SpinFire.IO.Data.PMIData.PmiLabels;
using SpinFire.Graphics.Models.ArcLength;
using SpinFire.Drawing;
using SpinFire.Graphics.Annotations.VirtualAnnotations;
using SpinFire.Graphics.Managers.Annotations;
using SpinFire.IO;
using SpinFire.IO.Data.TopologyColoringMap;
using SpinFire.IO.Data.PMIData.Settings.Tolerances;
using SpinFire.IO.Data.Assembly.Toggles;
using SpinFire.Graphics.Managers.Model;
using SpinFire.Drawing.UI.Types;
using SpinFire.IO.Data.PMIData.Settings.SectionViewNotes;
using SpinFire.IO.Data.BoundingBoxes;
using SpinFire.Common.Magneticities;
using SpinFire.Common.Emissivities;
using SpinFire.Common.Reflectivity;
using SpinFire.Common.Opacities;
using SpinFire.Common.Transparencies;
using SpinFire.Common.Speculars;
using SpinFire.Common.Diffusivities;
using SpinFire.Common.Luminances;
using SpinFire.Common.Ambients;
using SpinFire.Common.Conductivities;
using SpinFire.Common.Temperature;
using SpinFire.Common.ThermalExpansion;
using SpinFire.Common.Permittivity;
using SpinFire.Common.Permeabilities;
using SpinFire.Common.Resistivity;
using SpinFire.IO.Data.Graphics.DataBlocks.ImportExport.CenterLines;
using SpinFire.Graphics.Models.CenterLine;
using SpinFire.Common.Database;
using SpinFire.Graphics.Models.TopologyColoring;
using SpinFire.Graphics.Managers.Pmi.TopologyColoring;
using SpinFire.Drawing.Material;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    ///     Base class used for the following sub-classes:
    ///     AssemblyLeafItemModel, AssemblyBranchItemModel, AssemblyRootItemModel.
    ///     Used to represent a single assembly item that either has a HPS.Key or is a simple branch
    ///     with no geometry of its own and children.
    /// </summary>
    public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem
    {
        #region Instance Methods
        /// <summary>
        ///     Sets the hidden state of surface and solids for this item and only this item
        ///     clearing all model stated bits,
        ///     may be modified later by 'UpdateClearSetFlags3DWithinHierarchy'.
        /// </summary>
        /// <param name="hide">Whether the surfaces and solids are hidden.</param>
        /// <param name="invisibilityStyle">The style used for the invisible state.</param>
        /// <param name="propagateToViewGraphics">Whether the change is passed on to the view graphics.</param>
        /// <param name="updateSegmentStateStyles">Whether the segment state styles are updated.</param>
        public void SetHideSurfacesAndSolidsForAssemblyItem(bool hide,
                                                InvisibilityStyle invisibilityStyle = InvisibilityStyle.Parameter,
                                                bool propagateToViewGraphics = true,
                                                bool updateSegmentStateStyles = true)
        {
            // Applied only to this item through the lambda below. Children are not visited, so any
            // hierarchy-wide result comes from later processing of the stored flag.
            Action<AssemblyItemModel, bool> setHide = (theItem, theHide) =>
            {
                // If the flag already matches, nothing happens. That also skips the segment-style
                // and invisible-style updates, so repeating the same value never forces a refresh.
                if (theHide == theItem.m_hideSurfacesAndSolids)
                    return;
                // The field is set before the graphics calls, so they run with the item already in
                // its new state.
                theItem.m_hideSurfacesAndSolids = theHide;
                // If updateSegmentStateStyles is false, only the stored flag and the invisible
                // style change, and the segment state styles keep their old values.
                if (updateSegmentStateStyles)
                    theItem.Graphics3DModel.SetHideSurfacesAndSolidsForAssemblyItem(theItem, theHide); //update segment state styles
                // The invisibility style is passed on as its integer value.
                // propagateToViewGraphics decides whether the view graphics also receive the
                // change.
                theItem.UpdateSurfacesAndSolidsInvisibleStyle(theHide, (int)invisibilityStyle,
                                                              propagateToViewGraphics);
            };

            // Only this item is changed.
            setHide(this, hide);
        }

        /// <summary>
        ///     Sets the hidden state of curves and polywires for this item and only this item
        ///     clearing all model stated bits,
        ///     may be modified later by 'UpdateClearSetFlags3DWithinHierarchy'.
        /// </summary>
        /// <param name="hide">Whether the curves and polywires are hidden.</param>
        /// <param name="invisibilityStyle">The style used for the invisible state.</param>
        /// <param name="propagateToViewGraphics">Whether the change is passed on to the view graphics.</param>
        /// <param name="updateSegmentStateStyles">Whether the segment state styles are updated.</param>
        public void SetHideCurvesAndPolywiresForAssemblyItem(bool hide,
                                            InvisibilityStyle invisibilityStyle = InvisibilityStyle.Parameter,
                                            bool propagateToViewGraphics = true,
                                            bool updateSegmentStateStyles = true)
        {
            // Same pattern as the surfaces setter: one lambda, applied only to this item.
            Action<AssemblyItemModel, bool> setHide = (theItem, theHide) =>
            {
                // Setting an unchanged value returns before any graphics update.
                if (theHide == theItem.m_hideCurvesAndPolywires)
                    return;
                theItem.m_hideCurvesAndPolywires = theHide;
                // If updateSegmentStateStyles is false, the segment state styles are left as they
                // were.
                if (updateSegmentStateStyles)
                    theItem.Graphics3DModel.SetHideCurvesAndPolywiresForAssemblyItem(theItem, theHide); //update segment state styles
                theItem.UpdateCurvesAndPolywiresInvisibleStyle(theHide, (int)invisibilityStyle,
                                                               propagateToViewGraphics);
            };

            // Only this item is changed; child items keep their own curve visibility.
            setHide(this, hide);
        }

        /// <summary>
        ///     Sets the hidden state of points for this item and only this item,
        ///     clearing all model stated bits,
        ///     may be modified later by 'UpdateClearSetFlags3DWithinHierarchy'.
        /// </summary>
        /// <param name="hide">Whether the points are hidden.</param>
        /// <param name="invisibilityStyle">The style used for the invisible state.</param>
        /// <param name="propagateToViewGraphics">Whether the change is passed on to the view graphics.</param>
        /// <param name="updateSegmentStateStyles">Whether the segment state styles are updated.</param>
        public void SetHidePointsForAssemblyItem(bool hide,
                                     InvisibilityStyle invisibilityStyle = InvisibilityStyle.Parameter,
                                     bool propagateToViewGraphics = true,
                                     bool updateSegmentStateStyles = true)
        {
            // Same pattern as the surfaces and curves setters, but for points.
            Action<AssemblyItemModel, bool> setHide = (theItem, theHide) =>
            {
                // Setting an unchanged value returns before any graphics update.
                if (theHide == theItem.m_hidePoints)
                    return;
                theItem.m_hidePoints = theHide;
                if (updateSegmentStateStyles)
                    theItem.Graphics3DModel.SetHidePointsForAssemblyItem(theItem, theHide); //update segment state styles
                // Runs whether or not the segment state styles were updated above.
                theItem.UpdatePointsInvisibleStyle(theHide, (int)invisibilityStyle,
                                                   propagateToViewGraphics);
            };

            // Only this item is changed.
            setHide(this, hide);
        }

        /// <summary>
        /// Sets visibility for this item in all views
        /// </summary>
        /// <param name="aRenderData"></param>
        /// <param name="asUnderlay"></param>
        /// <param name="addToFrontKeyedUnderlay"></param>
        /// <param name="applyTransparency"></param>
        public void SetAssemblyItemsSectionCutDataRenderMode(Visualize.RenderData aRenderData,
                                                             bool asUnderlay,
                                                             bool addToFrontKeyedUnderlay = false,
                                                             bool applyTransparency = false)
        {
            // Only the texture in the render data is used here. With a texture, it is attached as
            // 2D metadata; without one, any existing metadata is removed. So render data with no
            // texture clears this item's section-cut texture.
            if (aRenderData.Texture != (Visualize.TextureData)null)
            {
                // The trailing flags are fixed. Only the underlay placement can be chosen by the
                // caller. applyTransparency is not passed on.
                Graphics3DModel.Set2DTextureMetaData(this, aRenderData.Texture, asUnderlay,
                                                     addToFrontKeyedUnderlay, false, true, true);
            }
            else
            {
                // Runs for every call without a texture, whether or not metadata was set before.
                Graphics3DModel.Remove2DTextureMetaData(this);
            }
        }

        /// <summary>
        /// Sets the section cut material for the assembly item to the
        /// section cut back RenderData
        /// </summary>
        /// <param name="aHide"></param>
        /// <param name="aLayerNum"></param>
        private void SetAssemblyItemBackSectionCutRenderMode(bool aHide, int aLayerNum)
        {
            // Set the back render data
            Graphics3DModel.SetAssemblyItemBackSectionCutRenderMode(this, aHide, aLayerNum);
            // Create and initialize the back render mode state style
            AssemblyItemSectionCutBackRenderModeStateStyles backRenderModeStateStyles;
            // The shared back render-mode styles are obtained or created first, so they exist
            // before any per-item state model is synchronized.
            Graphics3DModel.GetOrCreateSectionCutBackRenderModeSegmentStateModel(out backRenderModeStateStyles);
            // Only items that already have a back state model are updated here. The guard stops
            // the get-or-create call below from adding a model to other items.
            if (this.BackSectionCutRenderSegmentStateModelExists())
            {
                AssemblyItemSectionCutBackRenderModeStateModel backRenderModeStateModel;
                GetOrCreateSectionCutBackRenderModeSegmentStateModel(out backRenderModeStateModel);
                // Automatic matching is switched off before the back data is set and synchronized,
                // so those two steps run with it off.
                backRenderModeStateModel.AutomaticallyMatchAllViews = false;
                backRenderModeStateModel.SetBackRenderData(aHide, aLayerNum);
                // Synchronizing comes last, after the hide flag and layer number have been stored
                // on the state model.
                backRenderModeStateModel.SynchronizeWithBackRenderRenderMode(this);
            }
        }
        /// <summary>
        /// Sets the section cut material for the assembly item to the
        /// section cut RenderData
        /// </summary>
        public void SetAssemblyItemsSectionCutMaterial(bool aHide, int aLayerNum, bool aClearModelStatedBitsWithinHierarchy, bool aClearViewStatedBitsWithinHierarchy)
        {
            // on is simply the caller's aHide value.
            bool on = aHide;

            // When aExecuteTest is true, the lambda returns early if the stored flag already
            // matches, and otherwise records the new value.
            Action<AssemblyItemModel, bool> setChildrenSectionCutMaterial = (aAssemblyItem, aExecuteTest) =>
            {
                if (aExecuteTest)
                {
                    if (on == m_showSectionCutMaterialRenderMode)
                        return;
                    m_showSectionCutMaterialRenderMode = on;
                }

                // set section cut material color
                Graphics3DModel.SetSectionCutMaterialForAssemblyItem(aAssemblyItem, on, aLayerNum, true, aClearModelStatedBitsWithinHierarchy, aClearViewStatedBitsWithinHierarchy);
            };

            // Called with the test off, so the graphics call always runs, and the stored flag is
            // neither read nor changed on this path.
            setChildrenSectionCutMaterial(this, false);
        }

        /// <summary>
        /// Sets the visibility for the back section cut render data for this item (including all child items)
        /// </summary>
        /// <param name="aRenderData"></param>
        /// <param name="aLayerNum"></param>
        public void SetAssemblyItemsBackSectionCutDataRenderMode(Visualize.RenderData aRenderData, int aLayerNum)
        {
            // A texture is set as back metadata on the given layer. Without a texture, back
            // metadata is removed and aLayerNum is not used.
            Action<AssemblyItemModel> setBackSectionCutTextureRenderData = aAssemblyItem =>
            {
                if (aRenderData.Texture != (Visualize.TextureData)null)
                {
                    Graphics3DModel.Set2DBackTextureMetaData(aAssemblyItem, aRenderData.Texture, aLayerNum);
                }
                else
                {
                    Graphics3DModel.Remove2DBackTextureMetaData(aAssemblyItem);
                }
            };

            // Only this item is passed in; child items are not visited here.
            setBackSectionCutTextureRenderData(this);
        }
        /// <summary>
        /// Sets the section cut material for the assembly item to the
        /// section cut RenderData
        /// </summary>
        public void SetAssemblyItemsBackSectionCutMaterial(bool aHide, int aLayerNum)
        {
            bool on = aHide;

            // Same shape as the front section-cut setter, but it reads and writes the back flag.
            Action<AssemblyItemModel, bool> setChildrenSectionCutMaterial = (aAssemblyItem, aExecuteTest) =>
            {
                if (aExecuteTest)
                {
                    if (on == m_showSectionCutBackMaterialRenderMode)
                        return;
                    m_showSectionCutBackMaterialRenderMode = on;
                }

                // set section cut material color
                Graphics3DModel.SetSectionCutMaterialForAssemblyItem(aAssemblyItem, on, aLayerNum, false, false, true);
            };

            // Called with the test off, so the graphics call always runs and the back flag stays
            // as it was.
            setChildrenSectionCutMaterial(this, false);
        }
        #endregion
    }
}
