/*
 * Builds the assembly tree's item models from an imported component hierarchy, attaches
 * subassemblies, and applies per-view assembly item states. AddSubcomponents walks one component's
 * children and hands each to a builder chosen by its component type, recursing through topology
 * containers, while AddFeatureItems, AddFeatureTree and AddFeatureBranch call one another to
 * mirror a feature hierarchy read through FeatureTranslator. The state methods write values into a
 * view's GeometryData and into segment state styles kept in _assemblyItemStateSegments, and can
 * reapply them to descendants that already hold state. LocateSubassemblyFile,
 * GetSubassemblyImportConfigurations and FinishSubassemblyLoad handle finding, configuring and
 * showing a subassembly, and Dispose tears down views, segment keys, tasks and model items.
 */
namespace SpinFire.Graphics
{
  #region Using Directives

  using Models.Assembly;
  using Visualize;
  using Interfaces;
  using LinearAlgebra.Primitives;
  using Caliburn.Micro;
  using Common.Messages;
  using Common;
  using Common.Models;
  using Drawing;
  using Exchange;
  using SpinFire.Geometry;
  using HPS;
  using IO;
  using IO.Options.Visualization;
  using Managers;
  using Models;
  using Models.Features;
  using Models.Import;
  using Models.Markups;
  using Models.Markups.Serialization;
  using UnitsNet;
  using UnitsNet.Units;
  using Utilities;
  using Models.Views;
  using Models.Views.AssemblyItemStates;
  using Microsoft.Win32;
  using System.IO;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Media;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Windows.Controls;
  using Common.Managers;
  using ZetaLongPaths;
  using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
  using System.Reactive;
  using System.Reactive.Linq;
  using System.Reactive.Subjects;
  using SpinFire.IO.Options;
  using SpinFire.Visualize.ExtendedHPS;
  using ViewItemModel = SpinFire.Graphics.Models.Assembly.ViewItemModel;
  using CoordinateSystemModel = SpinFire.Graphics.Models.Assembly.CoordinateSystemModel;
  #endregion

  public partial class Graphics3DModel : GraphicsModel,
                                         IHandle<UpdateLanguageMessage>
  {
    /// <summary>
    /// Adds a view item for component under parentItem, or does nothing when findExisting is set
    /// and GetItemFromData already finds one for that component there. The item's root is
    /// parentItem's parent when parentItem is a SubassemblyItemModel and parentItem itself
    /// otherwise, and the cast requires that item to be a RootItemModel.
    /// </summary>
    private void AddViewItem(
      CADModelItemModel cadModelItem,
      CADSubAssemblyRootItemModel subassemblyRootItem,
      Component component,
      AssemblyBranchItemModel parentItem,
      bool findExisting
    )
    {
      // With findExisting false the lookup is short-circuited and a new item is always created, so
      // repeated calls add duplicates.
      if (!findExisting ||
          !GetItemFromData<ViewItemModel>(
            component,
            parentItem,
            out var viewItem,
            null
          ))
      {
        var id = AssemblyItemModel.CreateAssemblyItemName(
          component,
          component.GetComponentType().ToString()
        );

        viewItem = new ViewItemModel(
          this,
          cadModelItem,
          subassemblyRootItem,
          id,
          component,
          (RootItemModel)( parentItem is SubassemblyItemModel
                             ? parentItem.Parent
                             : parentItem )
        );

        parentItem.Children.Add(
          viewItem
        );
      }
    }

    /// <summary>
    /// Uses the same find-or-create rule as AddViewItem, but the coordinate system's parent is
    /// parentItem itself rather than a root.
    /// </summary>
    private void AddCoordinateSystem(
      CADModelItemModel cadModelItem,
      Component component,
      AssemblyBranchItemModel parentItem,
      bool findExisting
    )
    {
      if (!findExisting ||
          !GetItemFromData<CoordinateSystemModel>(
            component,
            parentItem,
            out var coordinateSystem,
            null
          ))
      {
        // The name is built from the component, its type name, the default coordinate system name
        // and -1.
        var id = AssemblyItemModel.CreateAssemblyItemName(
          component,
          component.GetComponentType().ToString(),
          CoordinateSystemData.DefaultCoordinateSystemName,
          -1
        );

        coordinateSystem = new CoordinateSystemModel(
          this,
          cadModelItem,
          id,
          component,
          parentItem
        );

        parentItem.Children.Add(
          coordinateSystem
        );

        // Coordinate systems are registered with the markups model for every model type except
        // Pellenix.
        if (!IsPellenix3DModel)
        {
          MarkupsModel.LoadCoordinateSystem(
            coordinateSystem
          );
        }
      }
    }

    /// <summary>
    /// Registers the new tree with FeatureTreeGroupModel and the tree view, then fills it; the tree
    /// is passed both as the owning tree and as the parent.
    /// </summary>
    private void AddFeatureTree(
      CADModelItemModel cadModelItem,
      AssemblyBranchItemModel parentItem,
      IntPtr featureTreeEntity
    )
    {
      var featureTree = FeatureTreeModel.Create(
        this,
        cadModelItem,
        parentItem
      );

      FeatureTreeGroupModel.FeatureTreeModels.Add(
        featureTree
      );

      parentItem.Children.Add(
        featureTree
      );

      // No branch list is passed, so AddFeatureItems reads the top-level features from
      // featureTreeEntity itself.
      AddFeatureItems(
        cadModelItem,
        featureTreeEntity,
        featureTree,
        featureTree
      );
    }

    /// <summary>
    /// Adds a branch node and fills it from the sub-branches the caller already read, so
    /// AddFeatureItems does not query FeatureTranslator again for this branch's children.
    /// </summary>
    private void AddFeatureBranch(
      CADModelItemModel cadModelItem,
      AssemblyBranchItemModel parentItem,
      FeatureTreeModel featureTree,
      IntPtr featureBranchEntity,
      List<IntPtr> subBranches,
      int index
    )
    {
      var featureBranch = FeatureBranchModel.Create(
        this,
        cadModelItem,
        parentItem,
        featureTree,
        featureBranchEntity,
        index
      );

      parentItem.Children.Add(
        featureBranch
      );

      AddFeatureItems(
        cadModelItem,
        featureBranchEntity,
        featureTree,
        featureBranch,
        subBranches
      );
    }

    /// <summary>
    /// Adds one leaf feature; index is the 1-based position among leaf features under the same
    /// parent, counted by AddFeatureItems.
    /// </summary>
    private void AddFeature(
      CADModelItemModel cadModelItem,
      AssemblyBranchItemModel parentItem,
      FeatureTreeModel featureTree,
      IntPtr featureEntity,
      int index
    )
    {
      var feature = FeatureModel.Create(
        this,
        cadModelItem,
        parentItem,
        featureTree,
        featureEntity,
        index
      );

      parentItem.Children.Add(
        feature
      );
    }

    /// <summary>
    /// Turns each direct subcomponent of component into a tree item under parentItem, choosing the
    /// builder by component type. The counters below are local to one call and passed by ref, so
    /// numbering runs across the siblings of this component only; a nested call for a topology
    /// container starts its own counters at zero even though it adds to the same parent.
    /// </summary>
    private void AddSubcomponents(
      CADModelItemModel cadModelItem,
      CADSubAssemblyRootItemModel subassemblyRootItem,
      Component component,
      AssemblyBranchItemModel parentItem = null,
      string parentPath = null,
      bool findExisting = false,
      bool processChildren = true
    )
    {
      var productOccurrenceIndex = 0;
      var partDefinitionIndex = 0;
      // itemIndex is shared by the B-rep, face, polywire, point set and curve builders, and
      // markupIndex by the B-rep, face and set builders, so each gives a running count across
      // those kinds.
      var bRepModelIndex = 0;
      var markupIndex = 0;
      var pointSetIndex = 0;
      var curveIndex = 0;
      var planeIndex = 0;
      var polyWireIndex = 0;
      var polyBRepModelIndex = 0;
      var setIndex = 0;
      var itemIndex = 0;
      // A top-level call with no parent places the items directly under the CAD model item.
      parentItem ??= cadModelItem;
      var subcomponents = component.GetSubcomponents();

      var subcomponentCount = subcomponents.Length;

      foreach (var subcomponent in subcomponents)
      {
        var componentType = subcomponent.GetComponentType();

        // The PMI mask is tested before the type switch, so any subcomponent carrying it becomes a
        // PMI item whatever its exact type.
        if (subcomponent.HasComponentType(
              Component.ComponentType.ExchangePMIMask
            ))
        {
          AddPMIItem(
            cadModelItem,
            subassemblyRootItem,
            subcomponent,
            componentType,
            parentItem,
            findExisting
          );
        }
        else
        {
          // Component types without a case here are skipped and produce no item.
          switch (componentType)
          {
            case Component.ComponentType.ExchangeProductOccurrence:
              AddProductOccurrenceItem(
                cadModelItem,
                subassemblyRootItem,
                subcomponent,
                parentItem,
                parentPath,
                findExisting,
                processChildren,
                ref productOccurrenceIndex,
                ref partDefinitionIndex
              );

              break;

            case Component.ComponentType.ExchangePartDefinition:
              AddPartItem(
                cadModelItem,
                subassemblyRootItem,
                subcomponent,
                parentItem,
                parentPath,
                findExisting,
                processChildren
              );

              break;

            case Component.ComponentType.ExchangeRIBRepModel:
            case Component.ComponentType.ExchangeRIPolyBRepModel:
              BRepModelItemModel(
                cadModelItem,
                subassemblyRootItem,
                parentItem,
                subcomponents,
                subcomponent,
                componentType,
                parentPath,
                findExisting,
                processChildren,
                subcomponentCount,
                ref bRepModelIndex,
                ref polyBRepModelIndex,
                ref markupIndex,
                ref itemIndex
              );

              break;

            case Component.ComponentType.ExchangeTopoFace:
              AddBRepSurfaceItem(
                cadModelItem,
                subassemblyRootItem,
                subcomponent,
                parentItem,
                findExisting,
                processChildren,
                subcomponentCount,
                ref markupIndex,
                ref itemIndex
              );

              break;

            case Component.ComponentType.ExchangeRISet:
              SetItemModel(
                cadModelItem,
                subassemblyRootItem,
                subcomponent,
                parentItem,
                parentPath,
                findExisting,
                processChildren,
                ref markupIndex,
                ref setIndex
              );

              break;

            case Component.ComponentType.ExchangeRIPolyWire:
              AddPolyWireItem(
                cadModelItem,
                subcomponent,
                parentItem,
                findExisting,
                ref polyWireIndex,
                ref itemIndex
              );

              break;

            case Component.ComponentType.ExchangeRIPointSet:
              AddPointsetItem(
                cadModelItem,
                subcomponent,
                parentItem,
                findExisting,
                ref pointSetIndex,
                ref itemIndex
              );

              break;

            case Component.ComponentType.ExchangeRICurve:
              AddPolylineItem(
                cadModelItem,
                subcomponent,
                parentItem,
                findExisting,
                ref curveIndex,
                ref itemIndex
              );

              break;

            // Bodies, connexes and shells get no node of their own; their children are added
            // straight into parentItem with the same path and flags.
            case Component.ComponentType.ExchangeTopoBody:
            case Component.ComponentType.ExchangeTopoConnex:
            case Component.ComponentType.ExchangeTopoShell:
              AddSubcomponents(
                cadModelItem,
                subassemblyRootItem,
                subcomponent,
                parentItem,
                parentPath,
                findExisting,
                processChildren
              );

              break;

            case Component.ComponentType.ExchangeRIPlane:
              AddPlaneItem(
                cadModelItem,
                subcomponent,
                parentItem,
                findExisting,
                ref planeIndex
              );

              break;

            case Component.ComponentType.ExchangeView:
              AddViewItem(
                cadModelItem,
                subassemblyRootItem,
                subcomponent,
                parentItem,
                findExisting
              );

              break;

            case Component.ComponentType.ExchangeRICoordinateSystem:
              AddCoordinateSystem(
                cadModelItem,
                subcomponent,
                parentItem,
                findExisting
              );

              break;
          }
        }
      }
    }

    /// <summary>
    /// Fills parentItem with feature trees, branches or leaf features, and requires parentItem to
    /// be set since its Type picks the mode. A product occurrence parent gets one feature tree per
    /// tree found on its own exchange entity, and entity is not used. Any other parent gets the
    /// features of entity, unless the caller supplies them in featureBranches.
    /// </summary>
    private void AddFeatureItems(
      CADModelItemModel cadModelItem,
      IntPtr entity,
      FeatureTreeModel featureTree = null,
      AssemblyBranchItemModel parentItem = null,
      List<IntPtr> featureBranches = null
    )
    {
      var featureIndex = 0;
      var branchIndex = 0;
      var errorMessage = string.Empty;

      // Each AddFeatureTree call comes back into this method with the tree as parent, so this
      // branch is taken once per product occurrence.
      if (parentItem.Type == AssemblyItemModel.AssemblyItemType.ProductOccurrence)
      {
        IntPtr[] featureTrees = null;

        FeatureTranslator.GetFeatureTrees(
          parentItem.GetExchangeEntity(),
          ref featureTrees,
          ref errorMessage
        );

        foreach (var featureTreeEntity in featureTrees)
        {
          AddFeatureTree(
            cadModelItem,
            parentItem,
            featureTreeEntity
          );
        }

        return;
      }

      if (featureBranches == null)
      {
        // Top-level features of a feature tree are read with the two-argument overload; branches
        // use the overload taking true.
        if (parentItem.Type == AssemblyItemModel.AssemblyItemType.FeatureTree)
        {
          FeatureTranslator.GetFeatures(
            entity,
            ref featureBranches,
            ref errorMessage
          );
        }
        else
        {
          FeatureTranslator.GetFeatures(
            entity,
            true,
            ref featureBranches,
            ref errorMessage
          );
        }
      }

      List<IntPtr> subBranches = null;

      // Features hidden from the tree are skipped without using an index. For each shown feature
      // its sub-features are read to decide between a leaf and a branch.
      foreach (var featureBranch in featureBranches)
      {
        if (FeatureTranslator.IsFeatureShownInTree(
              featureBranch,
              out errorMessage
            ))
        {
          FeatureTranslator.GetFeatures(
            featureBranch,
            true,
            ref subBranches,
            ref errorMessage
          );

          // Because && binds tighter than ||, a feature is a leaf when it has no sub-features, or
          // when the parent is not a feature tree and every sub-feature is the feature itself. For
          // example, shown features A with no sub-features, B with [C, D], and E returning [E]
          // under a branch become feature 1, branch 1 and feature 2.
          if (subBranches.Count == 0 ||
              parentItem.Type != AssemblyItemModel.AssemblyItemType.FeatureTree &&
              subBranches.All(
                subBranch => subBranch == featureBranch
              ))
          {
            // Leaf and branch indexes are counted separately and incremented before use, so each
            // starts at 1.
            featureIndex++;

            AddFeature(
              cadModelItem,
              parentItem,
              featureTree,
              featureBranch,
              featureIndex
            );
          }
          else
          {
            branchIndex++;

            AddFeatureBranch(
              cadModelItem,
              parentItem,
              featureTree,
              featureBranch,
              subBranches,
              branchIndex
            );
          }
        }
      }
    }

    /// <summary>
    /// Removes every per-item state: each view's state map is cleared, null views being skipped,
    /// and then each segment state is disposed and removed from _assemblyItemStateSegments.
    /// </summary>
    private void ClearSegmentStateModels()
    {
      foreach (var view in Graphics3DViews)
      {
        view?.AssemblyItemStatesByAssemblyItemModel.Clear();
      }


      // Iterating a ToArray snapshot lets entries be removed from the dictionary inside the loop.
      foreach (var pair in _assemblyItemStateSegments.ToArray())
      {
        pair.Value.Dispose();
        _assemblyItemStateSegments.Remove(
          pair.Key
        );
      }

      _assemblyItemStateSegments.Clear();
    }

    /// <summary>
    /// Reapplies state to every item in the view's state map that lies below ancestor, passing
    /// default(T) to both delegates. The keys come from
    /// CachedAssemblyItemStatesByAssemblyItemModelKeys when that cache exists, otherwise from a
    /// snapshot of the view's map, so changes to the map during the loop do not disturb it.
    /// </summary>
    private void ApplyAssemblyItemStateToDescendants<T>(
      int viewIndex,
      AssemblyItemModel ancestor,
      SetAssemblyItemStateSetterDelegate<T> stateSetter,
      SetStyleDelegate<T> styleSetter
    )
    {
      foreach (var item in CachedAssemblyItemStatesByAssemblyItemModelKeys != null
                             ? CachedAssemblyItemStatesByAssemblyItemModelKeys[
                               viewIndex
                             ]
                             : Graphics3DViews[
                               viewIndex
                             ].AssemblyItemStatesByAssemblyItemModel.Keys.ToArray()
      )
      {
        if (ancestor.IsAncestorOf(
              item
            ))
        {
          // Descendants are not propagated further and not redirected to a parent product
          // occurrence, so each item is updated exactly once and as itself.
          SetAssemblyItemState(
            item,
            viewIndex,
            default,
            stateSetter,
            styleSetter,
            false,
            false
          );
        }
      }
    }


    private void HideAssemblyItems(
      AssemblyItemModel item,
      bool hide,
      int viewIndex
    )
    {
      SetInvisibleStateForAssemblyItemInView(
        item,
        hide,
        viewIndex
      );
    }


    private void SetSectionCutMaterial(
      AssemblyItemModel item,
      bool enable,
      int viewIndex,
      bool useSectionCutMaterial = true
    )
    {
      SetSectionCutMaterialForAssemblyItem(
        item,
        enable,
        viewIndex,
        useSectionCutMaterial
      );
    }


    /// <summary>
    /// Applies the section cut material to each view index from 0 up to MaxNumberOfGraphicsViews -
    /// 1.
    /// </summary>
    private void SetSectionCutMaterial(
      AssemblyItemModel item,
      bool enable,
      bool useSectionCutMaterial,
      bool applyToDescendants = true,
      bool useParentProductOccurrence = true
    )
    {
      for (var viewIndex = 0; viewIndex < MaxNumberOfGraphicsViews; viewIndex++)
      {
        SetSectionCutMaterialForAssemblyItem(
          item,
          enable,
          viewIndex,
          useSectionCutMaterial,
          applyToDescendants,
          useParentProductOccurrence
        );
      }
    }

    /// <summary>
    /// Updates one view: viewIndex -1 selects AssociatedViewIndex and any other value is used as
    /// given.
    /// </summary>
    private void SetAssemblyItemStateForAllViews<T>(
      AssemblyItemModel item,
      T value,
      SetAssemblyItemStateSetterDelegate<T> stateSetter,
      SetStyleDelegate<T> styleSetter,
      bool applyToDescendants = true,
      int viewIndex = -1
    )
    {
      SetAssemblyItemState(
        item,
        viewIndex == -1
          ? AssociatedViewIndex
          : viewIndex,
        value,
        stateSetter,
        styleSetter,
        applyToDescendants
      );
    }

    /// <summary>
    /// Sets a state value for item in one view, both in the view's GeometryData, through
    /// stateSetter, and in the item's segment state style, through styleSetter, which must not be
    /// null. An item without a Key has no segment of its own, so the value goes to each of its
    /// branch children, and an item with neither does nothing. The steps run in order: optional
    /// product occurrence substitution, data update, style update, then descendant propagation or
    /// style removal.
    /// </summary>
    private void SetAssemblyItemState<T>(
      AssemblyItemModel item,
      int viewIndex,
      T value,
      SetAssemblyItemStateSetterDelegate<T> stateSetter,
      SetStyleDelegate<T> styleSetter,
      bool applyToDescendants = true,
      bool useParentProductOccurrence = true
    )
    {
      if (item.Key == null)
      {
        var children = item.AssemblyBranchItemModel?.Children;

        if (children == null)
        {
          return;
        }

        foreach (var child in children)
        {
          // The recursion does not pass useParentProductOccurrence, so children use the default
          // true whatever the caller chose.
          SetAssemblyItemState(
            child,
            viewIndex,
            value,
            stateSetter,
            styleSetter,
            applyToDescendants
          );
        }

        return;
      }

      if (useParentProductOccurrence)
      {
        // The state may land on a parent product occurrence instead of item, depending on that
        // method's sibling check.
        item = item.TryGetParentProductOccurrenceAndCheckSiblings();
      }

      // When no segment state model can be had for the item, nothing is changed, not even
      // GeometryData.
      if (!GetOrCreateSegmentStateModel(
            item,
            out var segmentStateModel
          ))
      {
        return;
      }

      bool stateSet = true;

      if (stateSetter != null)
      {
        // value is passed by ref, so whatever MutateAssemblyItemState leaves in it is what
        // styleSetter receives below.
        stateSet = SetAssemblyItemStateValue(
          item,
          viewIndex,
          ref value,
          stateSetter
        );
      }

      var segmentStateStyle = segmentStateModel.GetOrCreateSegmentStateStyle(
        viewIndex
      );

      styleSetter(
        segmentStateStyle,
        value
      );

      // Descendants are refreshed only while the style still holds something; a style left empty
      // is removed for this view instead of being kept.
      if (segmentStateStyle.IsAnythingSet)
      {
        if (applyToDescendants)
        {
          ApplyAssemblyItemStateToDescendants<T>(
            viewIndex,
            item,
            stateSetter,
            styleSetter
          );
        }
      }
      else
      {
        segmentStateModel.RemoveSegmentStateStyle(
          viewIndex
        );
      }

      // When the data update did not apply, the view's geometry data is reset to defaults for all
      // the listed state types, not just the one being set.
      if (!stateSet)
      {
        Graphics3DViews[
            viewIndex
          ]
         .ResetGeometryDataToDefault(
            AssemblyItemState.AssemblyItemStateType.RenderMode |
            AssemblyItemState.AssemblyItemStateType.Transform |
            AssemblyItemState.AssemblyItemStateType.FrontColor |
            AssemblyItemState.AssemblyItemStateType.BackColor |
            AssemblyItemState.AssemblyItemStateType.Alpha |
            AssemblyItemState.AssemblyItemStateType.Invisible |
            AssemblyItemState.AssemblyItemStateType.HidePoints |
            AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires |
            AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids |
            AssemblyItemState.AssemblyItemStateType.SectionCutMaterial |
            AssemblyItemState.AssemblyItemStateType.SectionProfileColor
          );
      }
    }


    /// <summary>
    /// Writes the value into the GeometryData of AssociatedViewIndex only; styles and descendants
    /// are left untouched.
    /// </summary>
    private void SetAssemblyItemStateForUserView<T>(
      AssemblyItemModel item,
      T value,
      SetAssemblyItemStateSetterDelegate<T> stateSetter
    )
    {
      SetAssemblyItemStateValue(
        item,
        AssociatedViewIndex,
        ref value,
        stateSetter
      );
    }

    private void SetAssemblyItemStateForView<T>(
      AssemblyItemModel item,
      T value,
      SetAssemblyItemStateSetterDelegate<T> stateSetter,
      int viewIndex
    )
    {
      SetAssemblyItemStateValue(
        item,
        viewIndex,
        ref value,
        stateSetter
      );
    }

    /// <summary>
    /// Returns false without touching anything for viewIndex -1; otherwise returns
    /// MutateAssemblyItemState's result for that view's GeometryData.
    /// </summary>
    private bool SetAssemblyItemStateValue<T>(
      AssemblyItemModel item,
      int viewIndex,
      ref T value,
      SetAssemblyItemStateSetterDelegate<T> stateSetter
    )
    {
      return viewIndex != -1 &&
             MutateAssemblyItemState(
               item,
               Graphics3DViews[
                 viewIndex
               ].GeometryData,
               ref value,
               stateSetter
             );
    }

    /// <summary>
    /// Style-only counterpart: updates the item's own segment style for one view, with no product
    /// occurrence substitution and no propagation, and drops the style again if it ends up empty.
    /// </summary>
    private void SetAssemblyItemStateValue<T>(
      AssemblyItemModel item,
      int viewIndex,
      T value,
      SetStyleDelegate<T> styleSetter
    )
    {
      if (!GetOrCreateSegmentStateModel(
            item,
            out var segmentStateModel
          ))
      {
        return;
      }

      var segmentStateStyle = segmentStateModel.GetOrCreateSegmentStateStyle(
        viewIndex
      );

      styleSetter(
        segmentStateStyle,
        value
      );

      if (!segmentStateStyle.IsAnythingSet)
      {
        segmentStateModel.RemoveSegmentStateStyle(
          viewIndex
        );
      }
    }

    /// <summary>
    /// Returns the first subassembly registered under filePath, which is the one loaded from disk
    /// since copies are appended after it; a null map or unknown path yields false.
    /// </summary>
    private bool TryGetLoadedSubassembly(
      string filePath,
      out SubassemblyItemModel subassembly
    )
    {
      if (LoadedSubassembliesByFilePath != null &&
          LoadedSubassembliesByFilePath.ContainsKey(
            filePath
          ) &&
          LoadedSubassembliesByFilePath.TryGetValue(
            filePath,
            out var subassemblies
          ))
      {
        subassembly = subassemblies.First();
        return true;
      }

      subassembly = null;
      return false;
    }


    /// <summary>
    /// Returns null when the subassembly is already loaded and a copy was attached, or when the
    /// user declines or cancels; otherwise returns true. The loaded lookup is keyed by the target's
    /// file name, not by filePath.
    /// </summary>
    private bool? LocateSubassemblyFile(
      AssemblyBranchItemModel subassemblyTarget,
      string filePath,
      ProgressNotifierModel progressNotifier,
      StrongBox<bool?> rememberedAnswer,
      out string errorMessage
    )
    {
      errorMessage = null;
      var subassemblyFileName = subassemblyTarget.GetFileName();

      if (TryGetLoadedSubassembly(
            subassemblyFileName,
            out var loadedSubassembly
          ))
      {
        // The copy is registered under the same key after the original, so later lookups still
        // return the original.
        var subassemblyCopy = loadedSubassembly.Copy(
          subassemblyTarget
        );

        LoadedSubassembliesByFilePath[
          subassemblyFileName
        ].Add(
          subassemblyCopy
        );

        subassemblyTarget.Children.Add(
          subassemblyCopy
        );

        OnSubassemblyLoaded(
          subassemblyCopy,
          subassemblyFileName,
          false
        );

        subassemblyTarget.AddToHeldNotificationItems();

        // An attached copy counts as one completed progress step.
        progressNotifier.StepCompleted(
          1
        );

        return null;
      }

      // A missing file is first looked for by name in the fallback directory _modelFolder; the user is asked
      // only when that fails too.
      if (!ZlpIOHelper.FileExists(
            filePath
          ))
      {
        ApplyFallbackDirectory(
          ref filePath,
          out var fileName
        );

        if (_modelFolder == null ||
            !ZlpIOHelper.FileExists(
              filePath
            ))
        {
          string formatDescription;
          ImportModel importModel;

          // rememberedAnswer selects the prompt: no box always asks without a remember option; a
          // box with a null value asks with one and stores Yes or No when it is ticked; a stored
          // true skips straight to the file dialog and a stored false gives up. For example,
          // ticking remember and answering Yes makes later missing files in the same run open the
          // dialog without asking.
          if (rememberedAnswer == null)
          {
            var messageBoxResult = MessageBox.Show(
              string.Format(
                Application.Current.TryFindResource(
                    resourceKey: "CouldNotFindSpecifiedFile"
                  )
                 ?.ToString(),
                Environment.NewLine,
                fileName
              ),
              Application.Current.TryFindResource(
                resourceKey: "FileInaccessible"
              )?.ToString(),
              MessageBoxButton.YesNo,
              MessageBoxImage.Exclamation
            );

            if (messageBoxResult == MessageBoxResult.No)
            {
              return null;
            }
          }
          else if (rememberedAnswer.Value == null)
          {
            var messageBoxResult = MessageBox.Show(
              string.Format(
                Application.Current.TryFindResource(
                    resourceKey: "CouldNotFindSpecifiedFile"
                  )
                 ?.ToString(),
                Environment.NewLine,
                fileName
              ),
              Application.Current.TryFindResource(
                resourceKey: "FileInaccessible"
              )?.ToString(),
              MessageBoxButton.YesNo,
              MessageBoxImage.Exclamation,
              out var remember
            );

            if (remember)
            {
              rememberedAnswer.Value = messageBoxResult == MessageBoxResult.Yes;
            }

            if (messageBoxResult == MessageBoxResult.No)
            {
              return null;
            }
          }
          else if (!rememberedAnswer.Value.Value)
          {
            return null;
          }

          // The file dialog starts in the folder last browsed, seeded from _modelFolder the first
          // time.
          if (_lastBrowsedFolder == null)
          {
            _lastBrowsedFolder = _modelFolder;
          }

          var filter = string.Empty;

          formatDescription = Application.Current.TryFindResource(
              resourceKey: "CADFormatFiles"
            )
           ?.ToString();

          // When an import model supports the missing file, the dialog filter is limited to that
          // file's extension, e.g. "*.ext"; otherwise the filter stays empty. The trailing '|' is
          // trimmed when the dialog is built.
          importModel = Managers.ImportManager.GetImportModels().Find(
            model => model.IsFileSupported(
              fileName
            )
          );

          if (importModel != null)
          {
            var extensionPattern = string.Concat(
              '*',
              ZlpPathHelper.GetExtension(
                fileName
              )
            );

            filter = $"{string.Format( formatDescription, importModel.DisplayName )} ({extensionPattern})|{extensionPattern}|";
          }

          // The lambda writes the chosen path, or null on cancel, back into filePath, which the
          // check below reads.
          Execute.OnUIThread(
            () =>
            {
              var openFileDialog = new OpenFileDialog
              {
                Filter = filter.TrimEnd(
                  '|'
                ),
                InitialDirectory = _lastBrowsedFolder,
                FileName = fileName
              };

              filePath = openFileDialog.ShowDialog() == true
                           ? openFileDialog.FileName
                           : null;
            }
          );

          if (string.IsNullOrEmpty(
                filePath
              ))
          {
            return null;
          }

          // The chosen file's folder becomes the starting folder for the next browse.
          _lastBrowsedFolder = ZlpPathHelper.GetDirectoryPathNameFromFilePath(
            filePath
          );
        }
      }

      return true;
    }

    /// <summary>
    /// Prepares import configurations for loading a subassembly into subassemblyTarget, returning
    /// true when at least one 3D configuration remains and false on any failure; it does not return
    /// null. Failures to find a licensed import model or configurations are reported to the user
    /// with a message box.
    /// </summary>
    private bool? GetSubassemblyImportConfigurations(
      AssemblyBranchItemModel subassemblyTarget,
      string filePath,
      string realFilePath,
      Dictionary<string, FileStream> lockedFiles,
      out ImportModel importModel,
      out ImportConfigurationsModel configurations,
      out string errorMessage
    )
    {
      errorMessage = null;
      importModel = null;
      configurations = null;
      var fileName = subassemblyTarget.GetFileName();

      var importModels = Managers.ImportManager.GetImportModels();

      if (!Managers.ImportManager.GetLicensedModel(
            filePath,
            importModels,
            out importModel,
            out errorMessage
          ))
      {
        // An out parameter cannot be captured by a lambda, so the message is copied to a local
        // first.
        var failureMessage = errorMessage;

        Execute.OnUIThread(
          () => MessageBox.Show(
            Application.Current.TryFindResource(
                resourceKey: "FailedToFindFileConfigurations"
              )
             ?.ToString(),
            Application.Current.TryFindResource(
              resourceKey: "Error"
            )?.ToString(),
            MessageBoxButton.OK,
            MessageBoxImage.Hand,
            failureMessage
          )
        );

        return false;
      }

      // Only import models that can load just the assembly tree, plus the Pellenix and PRC models,
      // can import subassemblies; any other kind returns false without a message.
      if (importModel is not ILoadOnlyAssemblyTree and not PellenixImportModel
                                                    and not PRCImportModel)
      {
        return false;
      }

      if (!importModel.GetConfigurations(
            filePath,
            null,
            _visualization3DOptions,
            out configurations,
            out errorMessage
          ))
      {
        MessageBox.Show(
          string.Format(
            Application.Current.TryFindResource(
                resourceKey: "FailedToFindFileConfigurations"
              )
             ?.ToString(),
            filePath
          ),
          Application.Current.TryFindResource(
            resourceKey: "Error"
          )?.ToString(),
          MessageBoxButton.OK,
          MessageBoxImage.Hand,
          errorMessage
        );

        return false;
      }

      // realFilePath keeps its own directory but takes filePath's file name; for example
      // "D:\a\x.prt" with "C:\b\y.asm" gives "D:\a\y.asm". Without a realFilePath, filePath is
      // used.
      configurations.LockedFiles = lockedFiles;

      if (realFilePath != null)
      {
        realFilePath = ZlpPathHelper.Combine(
          ZlpPathHelper.GetDirectoryPathNameFromFilePath(
            realFilePath
          ),
          ZlpPathHelper.GetFileNameFromFilePath(
            filePath
          )
        );
      }

      configurations.RealFilePath = realFilePath ?? filePath;
      configurations.SubassemblyTargetModel = subassemblyTarget;
      configurations.Graphics3DModelForImport = this;
      configurations.RealFileName = ZlpPathHelper.GetFileNameFromFilePath(
        fileName
      );

      // Only 3D documents are imported as a subassembly; other configurations are removed and
      // disposed, iterating a snapshot so the list can be changed inside the loop.
      foreach (var configuration in configurations.Configurations.ToArray())
      {
        if (configuration.DocumentType == DocumentType.Document3D)
        {
          configuration.ImportAction = ImportAction.ImportSubassembly;
        }
        else
        {
          configurations.Configurations.Remove(
            configuration
          );

          configuration.Dispose();
        }
      }

      // With nothing left to import the whole configuration set is disposed and false is returned.
      if (configurations.Configurations.Count == 0)
      {
        configurations.Dispose();
        return false;
      }

      return true;
    }

    /// <summary>
    /// Makes a newly imported subassembly visible: its CAD views and annotations are registered,
    /// and when the first graphics view exists it is added to the views, given capture conditions
    /// and zoomed to fit. The parent's view model is then made to fetch its children again so the
    /// tree shows the new node.
    /// </summary>
    private void FinishSubassemblyLoad(
      CADSubAssemblyRootItemModel subassemblyRootItem,
      bool addCaptureConditions = true,
      bool zoomFit = true
    )
    {
      CADViewGroupModel.AddCADViews(
        subassemblyRootItem,
        subassemblyRootItem.NewAssemblyViewItemModels
      );

      AnnotationSceneItemModel.ExtractChildrenFromComponent(
        subassemblyRootItem
      );

      if (Graphics3DViews.Length != 0 &&
          Graphics3DViews[
            0
          ] !=
          null)
      {
        AddView(
          subassemblyRootItem,
          true,
          false
        );

        if (addCaptureConditions)
        {
          foreach (var view in Graphics3DViews)
          {
            view?.AddCaptureConditions(
              subassemblyRootItem
            );
          }

          // The tree state is refreshed only for the selected view, and only when capture
          // conditions were added.
          UpdateAssemblyTreeState(
            SelectedGraphics3DView.Index
          );
        }

        if (zoomFit)
        {
          // Views without an HPS view are skipped; each other view gets a near clipping limit of
          // 0.1 before fitting.
          foreach (var view in Graphics3DViews.Where(
                       view => view?.HPSView != null
                     ))
          {
            view.SegmentKey.GetCameraControl()
                .SetNearLimit(
                   0.1f
                 );

            view.ZoomFit();
          }
        }
      }

      subassemblyRootItem.Parent?.AssemblyBranchItemViewModel?.ForceGetChildren();
    }

    /// <summary>
    /// Always sets fileName to filePath's file name. filePath becomes that name inside _modelFolder
    /// only when the folder exists; a folder that no longer exists clears _modelFolder, so it is
    /// not tried again and the caller's _modelFolder null check then leads to asking the user. For
    /// example "C:\old\part.prt" with an existing _modelFolder "D:\models" becomes
    /// "D:\models\part.prt".
    /// </summary>
    private void ApplyFallbackDirectory(
      ref string filePath,
      out string fileName
    )
    {
      fileName = ZlpPathHelper.GetFileNameFromFilePath(
        filePath
      );

      if (_modelFolder != null)
      {
        if (ZlpIOHelper.DirectoryExists(
              _modelFolder
            ))
        {
          filePath = ZlpPathHelper.Combine(
            _modelFolder,
            fileName
          );
        }
        else
        {
          _modelFolder = null;
        }
      }
    }

    /// <summary>
    /// Returns a quarter of the vector from the selected view's camera target to its position; a
    /// position (0, 0, 10) with target (0, 0, 2) gives (0, 0, 2).
    /// </summary>
    private Vector3D GetCameraOffset()
    {
      SelectedGraphics3DView.HPSView.GetSegmentKey()
                           .ShowCamera(
                              out var camera
                            );

      camera.ShowTarget(
        out var target
      );

      camera.ShowPosition(
        out var position
      );

      return Visualize.Utilities.VectorConversions.ToVector3D(
        ( position - target ) / 4f
      );
    }

    /// <summary>
    /// Keeps the last mouse position in the view control as a point in control pixels with z set to
    /// 0.
    /// </summary>
    private void OnViewControlMouseMove(
      object sender,
      System.Windows.Forms.MouseEventArgs e
    )
    {
      _cursorCenterPoint = new HPS.Point(
        e.Location.X,
        e.Location.Y,
        0
      );
    }

    /// <inheritdoc />
    protected override void Dispose(
      bool disposing
    )
    {
      // A second call returns at once, so each teardown step runs at most once.
      if (_isDisposed)
      {
        return;
      }

      if (disposing)
      {
        _eventAggregator?.Unsubscribe(
          this
        );

        // Subscribers to the dispose subject get a signal and then completion before the views and
        // keys below are torn down.
        _onDisposeSubject.OnNext(
          Unit.Default
        );

        _onDisposeSubject.OnCompleted();
        _assemblyItemMovementSubject.OnCompleted();
        VisibilityChanged = null;
        ClearSegmentStateModels();

        foreach (var view in Graphics3DViews)
        {
          if (view == null)
          {
            continue;
          }

          // Each view is unhooked before its section segment keys are deleted and the view is
          // disposed; null entries are skipped.
          view.StateChanged -= OnGraphics3DViewportStateChanged;
          view.SectionSegmentKey.Delete();
          view.SectionCutGeometrySegmentKey.Delete();
          view.Dispose();
        }

        // The cursor segment keys are deleted only when _rotationCursorSegmentKey is set, and _rotationCursorSegmentKey is cleared inside this
        // block, so a second pass never deletes them twice.
        if (_rotationCursorSegmentKey != null)
        {
          _rotationCursorIncludeKey?.Delete();
          _rotationCursorIncludeKey = null;

          RotationCursorSegmentKey.Delete();
          RotationCursorSegmentKey.Dispose();
          _rotationCursorSegmentKey = null;

          DiagonalCursorSegmentKey.Delete();
          DiagonalCursorSegmentKey.Dispose();

          CrossCursorSegmentKey.Delete();
          CrossCursorSegmentKey.Dispose();
        }

        foreach (var lineKey in _axisLineKeys)
        {
          lineKey.Delete();
          lineKey.Dispose();
        }

        // An empty array replaces the line keys, so later loops over _axisLineKeys find nothing instead of
        // deleted keys.
        _axisLineKeys = Array.Empty<LineKey>();

        Graphics3DViews = null;

        // Tokens are cancelled before the tasks are waited on, so tasks that watch their token can
        // end instead of the waits blocking until they finish on their own.
        foreach (var cancellationTokenSource in _cancellationTokenSources)
        {
          cancellationTokenSource.Cancel();
        }

        _cancellationTokenSources = null;

        foreach (var task in _runningTasks)
        {
          task.Wait();
        }

        // ClearSegmentStateModels already emptied this map, so this loop only disposes entries
        // added after that call.
        foreach (var pair in _assemblyItemStateSegments)
        {
          pair.Value.Dispose();
        }

        _runningTasks = null;

        foreach (var cadModelItem in CADModelItemModels)
        {
          cadModelItem.Dispose();
        }

        CADModelItemModels = null;

        LayoutSegmentKey.Flush();
        ModelSegmentKey.Flush();

        // The mouse handler is removed before the control is disposed and released.
        ViewControl.MouseMove -= OnViewControlMouseMove;
        ViewControl.Dispose();
        ViewControl = null;

        _selectionHighlightOptions?.Dispose();
        _selectionHighlightOptions = null;
      }

      // The flag is set and the base class disposed even when disposing is false, which skips only
      // the managed teardown above.
      _isDisposed = true;

      base.Dispose(
        disposing
      );
    }

    /// <summary>
    /// Draws into all views only the notes and dimensions whose data asks to be drawn in non-user
    /// views; other markup kinds are not touched here.
    /// </summary>
    protected override void DrawMarkups()
    {
      foreach (var markupModel in MarkupsModel.NotesModel.MarkupModels)
      {
        if (markupModel.MarkupData.DrawInNonUserView)
        {
          DrawInAllViews(
            markupModel
          );
        }
      }

      foreach (var markupModel in MarkupsModel.DimensionsModel.MarkupModels)
      {
        if (markupModel.MarkupData.DrawInNonUserView)
        {
          DrawInAllViews(
            markupModel
          );
        }
      }
    }

    /// <summary>
    /// Builds a separate HPS view of model for screenshots: the world is fitted first, then the
    /// fitted camera is read back and adjusted along the default camera's viewing direction with a
    /// ratio of 2.5 and the default up vector, and Phong lighting is set. The lights model wraps
    /// the new view's segment key.
    /// </summary>
    protected override HpsViewModel PrepareHPSViewForScreenshot(
      out LightsModel lightsModel,
      Model model
    )
    {
      var hpsView = HpsViewFactory.Create();

      hpsView.AttachModel(
        model
      );

      var segmentKey = hpsView.GetSegmentKey();

      hpsView.FitWorld();

      Graphics3DView.GetDefaultCamera(
        out var position,
        out var upVector,
        out var target
      );

      var viewDirection = (
                            position - target
                          ).Normalize(
                            false,
                            1e-20f
                          );

      // The camera is read after FitWorld, so the adjustment starts from the fitted camera.
      segmentKey.ShowCamera(
        out var camera
      );

      GraphicsView.AdjustCameraRatio(
        camera,
        viewDirection,
        2.5f
      );

      camera.SetUpVector(
        upVector
      );

      segmentKey.SetCamera(
        camera
      );

      segmentKey.GetLightingAttributeControl()
                .SetInterpolationAlgorithm(
                   Lighting.InterpolationAlgorithm.Phong
                 );

      lightsModel = new LightsModel(
        segmentKey
      );

      return hpsView;
    }

    protected override void UpdateLayoutSize(
      int width,
      int height
    )
    {
      ActiveLayout.UpdateLayoutSize(
        width,
        height
      );
    }

    /// <inheritdoc />
    protected override void UpdateLayoutSize()
    {
      ActiveLayout.UpdateLayoutSize();
    }

    /// <inheritdoc />
    protected override void UpdateHighlightColorSegmentStyle()
    {
      // General and PMI highlights both take the same HighlightColor.
      StyleManager.ModifyNamedStyleColor(
        Managers.StyleManager.Style.CommonHighlight,
        HighlightColor
      );

      StyleManager.ModifyNamedStyleColor(
        Managers.StyleManager.Style.CommonPMIHighlight,
        HighlightColor
      );
    }
  }
}
