using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Filters;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using SpinFire.IO.Data.Markups;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Assembly
{
  /// <summary>
  ///   Represents an item of a 3D assembly in the assembly tree.  This is the base class: AssemblyItemModels can
  ///   be any type of solid, surface, open shell, 3D view, CAD model, groups (AssemblyBranchItemModels) containing
  ///   multiple solids, surfaces, etc.
  /// </summary>
  public abstract partial class AssemblyItemModel :
    ITreeItem<AssemblyBranchItemModel>, IComponentItem, IDisposable, IRegisterChanges,
    ITreeItem<ITreeBranchItem<AssemblyItemModel>> {

    private static HPS.ShellKit GetShellKitFromNodes(AssemblyItemModel root) {
      var surfaces = root.GetAllAssemblyItemsByBaseType(AssemblyItemType.Surface).ToList();
      // Surfaces take priority. Open shells and solids are used only when the subtree has no
      // surfaces, so the two kinds are never mixed into one shell.
      if (surfaces.Count == 0) {
        surfaces = root.GetAllAssemblyItemsByTwoBaseTypes<AssemblyItemModel>(AssemblyItemType.OpenShell,
          AssemblyItemType.Solid).ToList();
      }

      CreateAggregateShell(surfaces, out HPS.Point[] aggregatePoints, out int[] aggregateFacelist);

      // Optimising before normalising merges shared vertices, so the mesh handed on to the area
      // and volume code is not split at element boundaries.
      ShellUtilities.OptimizeShell(aggregateFacelist, aggregatePoints, out var optimizedFacelist, out var optimizedPoints);

      return PolygonMeshUtilities.Normalize(new PolygonMesh(optimizedPoints.ToPoint3Ds(), optimizedFacelist)).ToShellKit();
    }

    private static void UpdateItemCADModelID(AssemblyItemModel item, IntPtr exchangeEntity) {
      item.UpdateCADModelID(exchangeEntity);
    }

    private HPS.ShellKit GetShellKitFromRoot() {
      CreateAggregateShell(out HPS.Point[] aggregatePoints, out int[] aggregateFacelist, false);

      ShellUtilities.OptimizeShell(aggregateFacelist, aggregatePoints, out var optimizedFacelist, out var optimizedPoints);

      return PolygonMeshUtilities.Normalize(new PolygonMesh(optimizedPoints.ToPoint3Ds(), optimizedFacelist)).ToShellKit();
    }

    protected static void UpdateTreeAfterEdit(TopAncestorsTree<AssemblyBranchItemModel> topAncestorsTree) {
      foreach (var ancestor in topAncestorsTree.TopAncestors) {
        ancestor.UpdateTreeAfterEdit();
      }
    }

    protected static HPS.Exchange.Component CreateComponentAndAddKeys(IntPtr componentEntity, HPS.Component.ComponentType componentType,
      HPS.Component parentComponent) {
      var component = HPS.Exchange.Factory.CreateComponent(parentComponent, componentType, componentEntity);

      // The new component gets two keys: an include of a fresh root segment under the parent's
      // first key, and that root segment itself. Geometry put into the root segment then shows up
      // under the parent.
      var newCompSegmentKey = new HPS.SegmentKey(parentComponent.GetKeys()[0]);
      var newCompIncludeSeg = HPS.Database.CreateRootSegment();
      var newIncKey = newCompSegmentKey.IncludeSegment(newCompIncludeSeg);

      component.AddKey(newIncKey);
      component.AddKey(newCompIncludeSeg);

      return component;
    }

    public static HPS.ComponentPath GetComponentPath(HPS.Component component) {
      var path = new HPS.ComponentPath();

      // Follows only the first owner at each level, so the path runs from the component up to its
      // root, leaf first.
      for (var owner = component; owner != null; owner = owner.GetOwners().FirstOrDefault()) {
        path.PushBack(owner);
      }

      return path;
    }

    /// <summary>
    ///   Sets internal flags to setup this item's style states in order to close attached items (E.g. 3D view, explode).
    /// </summary>
    /// <param name="viewItemModel">The view item model.</param>
    /// <param name="styleControlsToFlush">The style controls to flush.</param>
    protected internal virtual void SetupStartupStyleStates(ViewItemModel viewItemModel,
      List<AssemblyItemDefaultStyleSettingsModel.StyleData> styleControlsToFlush = null) {
      // If this assembly item doesn't have a SegmentKey, it's not instanced in the scene. E.g. secondary surfaces
      if (SegmentKey == null)
        return;

      // The style settings model is built once and reused. Style controls passed on later calls
      // are ignored once it exists.
      if (_defaultStyleSettings == null)
        _defaultStyleSettings = new AssemblyItemDefaultStyleSettingsModel(this, styleControlsToFlush);
      _defaultStyleSettings.UpdateStyleStates(viewItemModel);
    }

    protected string GetFileNameFromMetadata() {
      return GetFileNameFromMetadata(Component);
    }

    #region Color

    #region Reset

    /// <summary>
    /// Applies the target's own front or back color in the given view unless that color is already set on it.
    /// </summary>
    /// <param name="target">The target item.</param>
    /// <param name="colorType">Type of the color.</param>
    /// <param name="viewIndex">Index of the view.</param>
    private void SetColors(AssemblyItemModel target, SegmentStateStyle.StyleType colorType, int viewIndex) {
      // An explicitly set style on the target wins, and only an unset one is re-applied from the
      // item's own colour.
      if (target.IsStyleSet(colorType, viewIndex, SegmentStateStyle.Layer.Default)) return;
      switch (colorType) {
        case SegmentStateStyle.StyleType.FrontColor:
          Graphics3DModel.SetFrontColorForAssemblyItem(target, target.FrontColor, false, Graphics3DModel.Graphics3DViews[viewIndex]);
          break;
        case SegmentStateStyle.StyleType.BackColor:
          Graphics3DModel.SetBackColorForAssemblyItem(target, target.BackColor, false, Graphics3DModel.Graphics3DViews[viewIndex]);
          break;
      }
    }

    /// <summary>
    /// Determines whether to reset the colors for the assembly item model and it's children.
    /// </summary>
    /// <param name="colorType">Type of the color.</param>
    /// <param name="viewIndex">Index of the view.</param>
    /// <param name="inheritColor">if set to <c>true</c> [inherit color].</param>
    /// <returns><c>true</c> if the colors of this item or its children were updated; otherwise, <c>false</c>.</returns>
    private bool TrySetColorForAssemblyItemAndChildren(SegmentStateStyle.StyleType colorType,
      int viewIndex, bool inheritColor = true) {
      var validColor = colorType == SegmentStateStyle.StyleType.FrontColor ||
                       colorType == SegmentStateStyle.StyleType.BackColor;
      if (!validColor) return false;

      // Only when every child is a geometry item are the children reset recursively. An empty child
      // list, or children already matching this item's front or back setting, leaves everything
      // unchanged.
      if (AssemblyBranchItemModel.Children.All(aiModel => aiModel.IsGeometryItem())) {
        // if all children have the color set to what the parent is set - should not reset it.
        if (AssemblyBranchItemModel.Children.Count == 0 ||
            colorType == SegmentStateStyle.StyleType.FrontColor &&
            AssemblyBranchItemModel.Children.All(aiModel => aiModel.IsStyleSet(colorType, viewIndex, SegmentStateStyle.Layer.Default) &&
                                                            aiModel.GetIndividualSetting(colorType, viewIndex).Equals(GetIndividualSetting(colorType, viewIndex))) ||
            colorType == SegmentStateStyle.StyleType.BackColor &&
            AssemblyBranchItemModel.Children.All(aiModel => aiModel.IsStyleSet(colorType, viewIndex, SegmentStateStyle.Layer.Default) &&
                                                            aiModel.GetIndividualSetting(colorType, viewIndex).Equals(GetIndividualSetting(colorType, viewIndex))))
          return false;

        AssemblyBranchItemModel.Children.Apply(aiModel => {
          aiModel.ResetColorRecursively(colorType, viewIndex);
          aiModel.AssemblyItemViewModel?.UpdateDisplay();
        });
        return true;
      }

      AssemblyItemModel[] children = AssemblyBranchItemModel.Children.ToArray();
      // A child counts as in sync when its net colour equals the colour set on this item itself.
      bool[] areInSyncWithParent = children.Select(child => child.GetNetColor(colorType, viewIndex) == GetIndividualSetting(colorType, viewIndex)).ToArray();
      // If every child already agrees with the parent there is nothing to apply, but the item
      // still reports itself as updated.
      if (areInSyncWithParent.All(inSync => inSync)) return true;

      // if some children are in sync with the parent, apply the own colors of the others
      if (areInSyncWithParent.Any(inSync => inSync)) {
        for (var i = 0; i < areInSyncWithParent.Length; ++i) {
          if (!areInSyncWithParent[i]) SetColors(children[i], colorType, viewIndex);
        }
        return true;
      }

      // if children are not the same and no one is in sync - revert the styles of the children if they need to.
      if ((colorType == SegmentStateStyle.StyleType.FrontColor && AssemblyBranchItemModel.Children[0].FrontColor != FrontColor) ||
          (colorType == SegmentStateStyle.StyleType.BackColor && AssemblyBranchItemModel.Children[0].BackColor != BackColor)) {
        AssemblyBranchItemModel.Children.Apply(aiModel => {
          aiModel.ResetColorRecursively(colorType, viewIndex);
          aiModel.AssemblyItemViewModel?.UpdateDisplay();
        });
        return true;
      }

      // upon ungrouping might need to reset colors for both children.
      if (!inheritColor) return false;

      SetColors(this, colorType, viewIndex);
      return true;
    }

    #endregion Reset

    /// <summary>
    /// Sets this item's color from its parent's net color and updates the children when the target has a color.
    /// </summary>
    private void SetAssemblyItemColor(AssemblyItemModel target, SegmentStateStyle.StyleType colorType, int viewIndex) {
      // The colour is taken from the parent's net colour, not the target's. It is copied only when
      // this item has no explicit colour of its own.
      Color? color = GetColorForSegmentStateModelStyle(Parent, colorType, viewIndex, SegmentStateStyle.Layer.Default);

      if (color != null && !IsStyleSet(colorType, viewIndex, SegmentStateStyle.Layer.Default)) {
        switch (colorType) {
          case SegmentStateStyle.StyleType.FrontColor:
            SetColor(SegmentStateStyle.StyleType.FrontColor, color.Value);
            break;
          case SegmentStateStyle.StyleType.BackColor:
            SetColor(SegmentStateStyle.StyleType.BackColor, color.Value);
            break;
        }
      }

      // Check if the target still has a set color and try to update the geometry's color.
      if (GetColorForSegmentStateModelStyle(target, colorType, viewIndex, SegmentStateStyle.Layer.Default).HasValue) {
        TrySetColorForAssemblyItemAndChildren(colorType, viewIndex, true);
      }
    }

    /// <summary>
    /// Sets the front, back and section profile colors of this item from the net colors of its parent.
    /// </summary>
    private void SetNetColors(AssemblyItemModel target, int viewIndex) {
      SetAssemblyItemColor(target, SegmentStateStyle.StyleType.FrontColor, viewIndex);
      SetAssemblyItemColor(target, SegmentStateStyle.StyleType.BackColor, viewIndex);

      Color? color = GetColorForSegmentStateModelStyle(Parent, SegmentStateStyle.StyleType.SectionProfileColor, viewIndex, SegmentStateStyle.Layer.Default);

      // The section profile colour follows the parent's unconditionally, unlike front and back,
      // which respect an explicit own setting.
      if (color != null && SectionProfileColor != color.Value)
      {
        SectionProfileColor = color.Value;
      }
    }

    #endregion Color

    private void SetNetRenderMode(AssemblyItemModel target, int viewIndex) {
      RenderMode? renderMode = GetNetRenderMode(viewIndex, out _);
      RenderMode? targetRenderMode = target.GetNetRenderMode(viewIndex, out _);

      // If the value returned was not null and is different from the target's, explicitly set it. Else continue to next category
      if ((renderMode != null && renderMode != targetRenderMode)) {
        Graphics3DModel.SetRenderModeForAssemblyItem(this, renderMode.Value, viewIndex, true);
      }
      // If this item's value was null and the target's was not, lock the item at the scene's render mode
      else if (renderMode == null && targetRenderMode != null) {
        // Locking at the scene's mode, or the default when the scene has none, keeps the item from
        // taking on the target's render mode.
        var targetNetRenderMode = Graphics3DModel.GetRenderModeForAssemblyItem(Graphics3DModel.Scene) ?? Graphics3DModel.DefaultRenderMode;
        Graphics3DModel.SetRenderModeForAssemblyItem(this, targetNetRenderMode, viewIndex, true);
      }
    }

    private void SetNetAlpha(AssemblyItemModel target, int viewIndex) {
      float? alpha = Parent.GetNetAlpha(viewIndex);
      float? targetAlpha = target.GetNetAlpha(viewIndex);

      // If the value returned was not null and is different from the target's, explicitly set it. Else continue to next category
      if (alpha != null && (targetAlpha == null || !EqualityUtilities.AreEqual(alpha.Value, targetAlpha.Value))) {
        Graphics3DModel.SetAlphaForAssemblyItem(this, alpha.Value, viewIndex, false);
      }
      // If the parent's value was null and the target's was not, make the item opaque
      else if (alpha == null && targetAlpha != null) {
        // A missing parent alpha means fully opaque, so 1.0 is written explicitly instead of
        // inheriting the target's transparency.
        Graphics3DModel.SetAlphaForAssemblyItem(this, 1.0f, viewIndex, false);
      }
    }

    /// <summary>
    /// Gets the component volume.
    /// </summary>
    /// <param name="graphics3DModel">The graphics3 d model.</param>
    /// <param name="children">The children.</param>
    /// <param name="shouldCalculateComponentDensity">if <c>true</c>, density from the attached material is read; otherwise, user-entered values are used.</param>
    /// <param name="useWholeModel">if <c>true</c>, the properties are calculated from the aggregate shell of this item.</param>
    /// <param name="updateImmediately">if <c>true</c>, calculates the properties of the specified items.</param>
    /// <returns>The component volume.</returns>
    private ComponentPhysicalPropertiesDetails? GetComponentVolume(Graphics3DModel graphics3DModel,
      List<AssemblyItemModel> children, bool shouldCalculateComponentDensity, bool useWholeModel = false, bool? updateImmediately = null) {
      var surfaceCenterPointSummation = HPS.Point.Zero();
      double surfaceAreaSummation = 0;
      double volumeSummation = 0;
      double weightSummation = 0;
      var validCenter = true;
      var selectedMaterialHash = new Dictionary<string, SelectedMaterial>();

      if (useWholeModel) {
        var shellKit = GetShellKitFromRoot();
        shellKit.ShowPoints(out HPS.Point[] points);
        shellKit.ShowFacelist(out int[] facelist);
        Math3DUtilities.GetPhysicalProperties(new List<HPS.Point[]> { points },
          new List<int[]> { facelist }, shouldCalculateComponentDensity, out surfaceCenterPointSummation,
          out surfaceAreaSummation, out volumeSummation, out validCenter);

        // Ray casting can replace the volume and centre from the area-based calculation, so both
        // are passed by ref.
        VolumeUtilities.TryRayCasting(points, facelist, ref volumeSummation, ref surfaceCenterPointSummation);
      }
      else {
        var pointCount = children.Count;
        var allCenters = new HPS.Point[pointCount];
        var volumes = new double[pointCount];
        var current = 0;

        foreach (AssemblyItemModel child in children) {
          var shellKit = GetShellKitFromNodes(child);
          shellKit.ShowPoints(out HPS.Point[] points);
          shellKit.ShowFacelist(out int[] facelist);
          Math3DUtilities.GetPhysicalProperties(new List<HPS.Point[]> { points },
            new List<int[]> { facelist }, shouldCalculateComponentDensity, out HPS.Point center,
            out double surfaceArea, out double volume, out validCenter);

          VolumeUtilities.TryRayCasting(points, facelist, ref volume, ref center);

          // Solids whose centre came back NaN are left out entirely, so they add nothing to
          // volume, weight, area or the weighted centre.
          if (float.IsNaN(center.x) == false && float.IsNaN(center.y) == false && float.IsNaN(center.z) == false) {
            volumeSummation += volume;

            // A child without its own material falls back to the model-wide material. If neither
            // is set, the child's volume still counts but it adds no weight.
            var material = child.SelectedMaterial ?? graphics3DModel.SelectedMaterial;
            if (material != null) {
              var materialViewModel = new MaterialViewModel(material.Key, material.Name, material.Density);
              // Keyed by material key, so children sharing one material report it once, while
              // their weights still add up separately.
              selectedMaterialHash[materialViewModel.Key] = new SelectedMaterial {
                MaterialKey = materialViewModel.Key,
                MaterialName = materialViewModel.Name,
                MaterialDensity = materialViewModel.Density
              };

              weightSummation += graphics3DModel.ConvertVolumeToSpecifiedWeightUnit(volume, graphics3DModel.WeightUnit,
                materialViewModel);
            }

            surfaceAreaSummation += surfaceArea;
            volumes[current] = volume;
            allCenters[current] = center;
            ++current;
          }
        }

        // Calculate the weighted center of the entire component by weighting based on the volume of each solid.
        for (var i = 0; i < allCenters.Length; i++) {
          // Each solid's centre counts in proportion to its share of the total volume, e.g.
          // volumes 2 and 6 give weights 0.25 and 0.75. Slots left unfilled by skipped solids keep
          // a zero point and zero volume and so add nothing. If the summed volume is zero, the
          // division yields NaN or infinity.
          surfaceCenterPointSummation += new HPS.Vector(allCenters[i] * (float) (volumes[i] / volumeSummation));
        }
      }

      var result = new ComponentPhysicalProperties(surfaceCenterPointSummation.ToPoint3D(), surfaceAreaSummation,
        Math3DUtilities.GreaterOrEqual(volumeSummation, 0.0), volumeSummation, weightSummation,
        selectedMaterialHash.Values.ToArray());

      var mpd = new PhysicalPropertiesCalculationData {
        CenterOfMassCalculationType = CalculationType.NotStarted,
        SurfaceCalculationType = CalculationType.NotStarted,
        VolumeCalculationType = CalculationType.NotStarted
      };

      // Verification is NotVerified unless density was requested. Otherwise it is Accurate or
      // Inaccurate according to whether the volume came out non-negative.
      return new ComponentPhysicalPropertiesDetails(result, mpd,
        shouldCalculateComponentDensity ? result.IsValid ? VolumeVerificationState.Verified : VolumeVerificationState.Unverified : VolumeVerificationState.Unknown,
        updateImmediately);
    }

    private static void GetAccurateSurfaceArea(AssemblyItemModel assemblyItemModel, ref ComponentPhysicalProperties currentSettings, out PhysicalPropertiesCalculationData mpd) {
      mpd.SurfaceCalculationType = CalculationType.Finished;
      mpd.VolumeCalculationType = CalculationType.Finished;
      Point3D centerOfMass;
      var surface = currentSettings.SurfaceArea;
      // An invalid result has no trusted local centre. The area is zeroed, the centre comes from
      // an area-based estimate, and centre of mass stays NotStarted.
      if (!currentSettings.IsValid) {
        surface = 0;
        centerOfMass = Math3DUtilities.GetCenterOfSurfaceByArea(assemblyItemModel).ToPoint3D();
        mpd.CenterOfMassCalculationType = CalculationType.NotStarted;
      }
      else {
        // A valid centre is in the component's local frame and is moved into world space through
        // the net modelling matrix.
        var velToProps = assemblyItemModel.NetModellingMatrix;
        var localCenter = currentSettings.CenterOfMass;
        centerOfMass = velToProps.Transform(localCenter.ToHpsPoint()).ToPoint3D();
        mpd.CenterOfMassCalculationType = CalculationType.Finished;
      }

      currentSettings = new ComponentPhysicalProperties(
        new PhysicalPropertiesValues(centerOfMass, currentSettings.Volume, currentSettings.IsValid, surface),
        currentSettings.MaterialUsed.Values.ToArray());
    }

    /// <summary>
    /// Gets the component surface areas and volumes.
    /// </summary>
    /// <param name="componentsToCheck">The components to check.</param>
    /// <param name="attempted3DPhysicsCalculations">The attempted model3 d calculations.</param>
    /// <param name="calculationDetailsData">The less important information about the calculated component.</param>
    private static void GetComponentSurfaceAreasAndVolumes(List<AssemblyItemModel> componentsToCheck,
      out List<ComponentPhysicalProperties> attempted3DPhysicsCalculations, out List<PhysicalPropertiesCalculationData> calculationDetailsData) {
      attempted3DPhysicsCalculations = new List<ComponentPhysicalProperties>();
      calculationDetailsData = new List<PhysicalPropertiesCalculationData>();

      foreach (AssemblyItemModel child in componentsToCheck) {
        // A model-file component wraps as a CADModel and other components as a plain Component.
        // Items without a component get a zero pointer, which is only used inside the component
        // branches.
        var exchangeEntity = child.HasComponent
          ? child.Component.GetComponentType() == HPS.Component.ComponentType.ExchangeModelFile
            ? new HPS.Exchange.CADModel(child.Component).GetExchangeEntity()
            : new HPS.Exchange.Component(child.Component).GetExchangeEntity()
          : IntPtr.Zero;

        var hasCalculationDone = false;
        // Starts with the child's material, or null fields if it has none, so MaterialUsed always
        // holds exactly one entry for the later copies.
        var currentSettings = new ComponentPhysicalProperties(new[] {
          new SelectedMaterial { MaterialKey = child.SelectedMaterial?.Key, MaterialName = child.SelectedMaterial?.Name, MaterialDensity = child.SelectedMaterial?.Density }
        });
        if (child.HasComponent) {
          switch (child.Component.GetComponentType()) {
            // Only an exact B-rep model counts as a finished calculation. A poly B-rep gets
            // properties from tessellation but stays NotStarted, and any other component type
            // keeps the initial settings.
            case HPS.Component.ComponentType.ExchangeRIBRepModel: {
                hasCalculationDone = true;
                currentSettings.SetNewProperties(exchangeEntity, GetScale(child));
                break;
              }
            case HPS.Component.ComponentType.ExchangeRIPolyBRepModel: {
                currentSettings.SetNewPropertiesFromTessellation(exchangeEntity, GetScale(child));
                break;
              }
          }
        }

        // A component with zero volume is skipped and left out of the output lists. Components
        // after it are still measured.
        if (Math3DUtilities.Equal(currentSettings.Volume, 0, 1e-9f)) {
          continue;
        }

        PhysicalPropertiesCalculationData mpd;
        if (hasCalculationDone == false) {
          mpd.CenterOfMassCalculationType = CalculationType.NotStarted;
          mpd.SurfaceCalculationType = CalculationType.NotStarted;
          mpd.VolumeCalculationType = CalculationType.NotStarted;
        }
        else {
          GetAccurateSurfaceArea(child, ref currentSettings, out mpd);

          // The accurate B-rep values are kept when valid. Otherwise the area and centre are
          // rebuilt from the tessellated shell, while the earlier volume is kept.
          if (Math3DUtilities.GreaterOrEqual(currentSettings.SurfaceArea, 0) && currentSettings.IsValid) {
            attempted3DPhysicsCalculations.Add(currentSettings);
            calculationDetailsData.Add(mpd);
            continue;
          }

          var shellKit = GetShellKitFromNodes(child);
          shellKit.ShowPoints(out HPS.Point[] points);
          shellKit.ShowFacelist(out int[] facelist);
          var surfaceArea = SurfaceUtilities.GetSurfaceArea(points.ToPoint3Ds(), facelist, out Point3D center, 4d);
          currentSettings = new ComponentPhysicalProperties(new PhysicalPropertiesValues(center, currentSettings.Volume, true, surfaceArea), currentSettings.MaterialUsed.Values.ToArray());

          // Surface area and centre came from the tessellation, so the volume is flagged as not
          // computed from the exact geometry.
          mpd.VolumeCalculationType = CalculationType.NotStarted;
          mpd.VolumeCalculationType = CalculationType.NotStarted;
        }

        attempted3DPhysicsCalculations.Add(currentSettings);
        calculationDetailsData.Add(mpd);
      }
    }

    /// <summary>
    ///   Maps the value type of a metadata entry to the rule-based coloring metadata type.
    /// </summary>
    private static MetadataType GetMetaDataType(MetadataEntry metadata) {
      switch (metadata.Type) {
        case MetadataEntryType.Integer: {
            return MetadataType.Integer;
          }

        case MetadataEntryType.UnsignedInteger: {
            return MetadataType.UnsignedInteger;
          }

        case MetadataEntryType.Double: {
            return MetadataType.Double;
          }

        // Every other entry type, including unknown ones, is treated as a string.
        default: {
            return MetadataType.String;
          }
      }
    }

    /// <summary>
    ///   Gets selected material properties as metadata AttributesModel objects, since external metadata cannot store some properties
    ///   like SelectedMaterial.
    /// </summary>
    /// <param name="exchangeComponent">The external metadata component.</param>
    /// <param name="attributes">The list to hold the extracted attributes.</param>
    private static void TryAddMaterialAsMetadata(HPS.Component exchangeComponent, List<AttributesModel> attributes) {
      if (PropertyDataUtilities.TryGetExternalMetadataForMaterial(new HPS.Exchange.Component(exchangeComponent).GetExchangeEntity(),
            out var externalMetadata, out var originalFileName)) {
        foreach (ExternalMetadataInfo emi in externalMetadata) {
          switch (emi.Status) {
            // Unknown entries are kept as text and inherited entries as numbers. Entries with any
            // other status are left out.
            case ExternalMetadataInfo.PropertyExternalStatus.UnknownInPOAS: {
                attributes.Add(new AttributesModel("Material/" + emi.KeyName, emi.Value,
                  MetadataType.String));
                break;
              }

            case ExternalMetadataInfo.PropertyExternalStatus.Inherited: {
                attributes.Add(new AttributesModel("Material/" + emi.KeyName, emi.Value,
                  MetadataType.Double));
                break;
              }
          }
        }
      }
    }

    /// <summary>
    ///   Gets and returns the metadata attributes for this Component.
    /// </summary>
    /// <param name="component">Component whose metadata attributes will be retrieved</param>
    /// <param name="containingItemModel">Model for that component</param>
    private static List<AttributesModel> TryGetMetadataAttributesAsList(HPS.Component component, AssemblyItemModel containingItemModel) {
      var result = new List<AttributesModel>();

      // Get all metadata
      foreach (HPS.Metadata metadata in component.GetAllMetadata()) {
        var name = metadata.GetName();

        // Exclude the metadata we have inserted ourselves
        if (name.StartsWith(FaceGroupingAttributeName) || name.StartsWith(KeepIfExternalAttributeName)) {
          continue;
        }

        var metadataType = metadata.Type();

        // Metadata of any type not listed here is silently skipped.
        switch (metadataType) {
          case HPS.Type.DoubleMetadata: {
              var mdd = new HPS.DoubleMetadata(metadata);
              result.Add(new AttributesModel(name, mdd.GetValue().ToString(), MetadataType.Double));
              break;
            }

          case HPS.Type.IntegerMetadata: {
              var imd = new HPS.IntegerMetadata(metadata);
              result.Add(new AttributesModel(name, imd.GetValue().ToString(), MetadataType.Integer));
              break;
            }

          case HPS.Type.UnsignedIntegerMetadata: {
              var umd = new HPS.UnsignedIntegerMetadata(metadata);
              result.Add(new AttributesModel(name, umd.GetValue().ToString(), MetadataType.UnsignedInteger));
              break;
            }

          case HPS.Type.StringMetadata: {
              var smd = new HPS.StringMetadata(metadata);
              // The file-name attribute is matched regardless of case and its stored value is
              // mapped to the actual file name. Other strings pass through unchanged.
              var value = string.Equals(name, FileNameAttributeName, StringComparison.InvariantCultureIgnoreCase)
                            ? containingItemModel.GetActualFileName(smd.GetValue())
                            : smd.GetValue();
              result.Add(new AttributesModel(name, value, MetadataType.String));
              break;
            }

          case HPS.Type.TimeMetadata: {
              var tmd = new HPS.TimeMetadata(metadata);
              result.Add(new AttributesModel(name, tmd.GetValue().ToString(), MetadataType.DateTime));
              break;
            }
        }
      }

      return result;
    }

    /// <summary>
    ///   Removes the given state from this item's segment state style in the associated view.
    /// </summary>
    /// <param name="stateType">The state to remove.</param>
    private void UnsetStyleState(AssemblyItemState.AssemblyItemStateType stateType) {
      // Nothing is created here: the state model and the style for the associated view must
      // already exist, or the call does nothing.
      if (!SegmentStateModelExists() || !GetOrCreateSegmentStateModel(out SegmentStateModel segmentStateModel) ||
          !segmentStateModel.SegmentStateStyleExistsAtView(Graphics3DModel.AssociatedViewIndex))
        return;

      var style = segmentStateModel.GetOrCreateSegmentStateStyle(Graphics3DModel.AssociatedViewIndex);
      switch (stateType) {
        case AssemblyItemState.AssemblyItemStateType.Transform:
          style.UnsetTransform(true, SegmentStateStyle.Layer.Default);
          break;
        case AssemblyItemState.AssemblyItemStateType.FrontColor:
          style.UnsetFrontColor(true, SegmentStateStyle.Layer.Default);
          // Section profile colour depends on the front and back colours, so it is refreshed
          // whenever either one is unset.
          UpdateSectionProfileColor();
          break;
        case AssemblyItemState.AssemblyItemStateType.BackColor:
          style.UnsetBackColor(true, SegmentStateStyle.Layer.Default);
          UpdateSectionProfileColor();
          break;
        case AssemblyItemState.AssemblyItemStateType.RenderMode:
          style.UnsetRendering(SegmentStateStyle.Layer.Default);
          break;
        case AssemblyItemState.AssemblyItemStateType.Alpha:
          style.UnsetAlpha(true, SegmentStateStyle.Layer.Default);
          break;
      }
    }

    /// <summary>
    ///   Moves this item to the CAD layer with the given index, creating the layer when it doesn't exist yet.
    /// </summary>
    /// <param name="layerIndex">Index of the layer.</param>
    private void UpdateCADLayer(int layerIndex) {
      if (CADLayerModel != null) {
        // Same index means the item is already in that layer. Returning early avoids removing it
        // and adding it again.
        if (CADLayerModel.LayerIndex == layerIndex) return;

        // Leaves the old layer before joining the new one, so an item is never listed in two
        // layers.
        CADLayerModel.AssemblyItemModels.Remove(this);
      }

      var layersByIndex = RootCADModelItemModel.CADFiltersModel.AllFilterLayersByLayerIndex;
      if (layersByIndex.ContainsKey(layerIndex)) {
        CADLayerModel = layersByIndex[layerIndex];
        CADLayerModel.AssemblyItemModels.Add(this);
        return;
      }

      CADLayerModel = new CADLayerModel(layerIndex);
      CADLayerModel.AssemblyItemModels.Add(this);
      // A new layer is registered under its index, so later items with the same index share this
      // instance.
      layersByIndex.Add(layerIndex, CADLayerModel);
    }

    #region External metadata

    /// <summary>
    ///   Updates the cad model identifier.
    /// </summary>
    /// <param name="exchangeEntity">The exchange entity.</param>
    protected virtual void UpdateCADModelID(IntPtr exchangeEntity) {
      // IDs are replaced only when the root model asks for substitution. Otherwise Id and
      // OriginalID stay as they are.
      if (!RootCADModelItemModel.IsAssemblyIDsSubstitutionRequired) return;

      // The old ID is kept before replacement so external metadata stored under it can still be
      // found.
      OriginalID = Id;

      var newId = Guid.NewGuid().ToString();
      PropertyDataUtilities.CreatePellenixAttribute(exchangeEntity, KeepIfExternalAttributeName + "_Pellenix_GUID", newId, false, out var pmiString);

      Id = newId;

      // Existing external data is looked up under the old ID, and the call with create allowed
      // carries it over to the item under its new ID.
      if (Graphics3DModel.ExternalMetadataAssemblyDataByID.ContainsKey(OriginalID)) {
        GetExternalMetadataAssemblyData(false, true);
      }
    }

    /// <summary>
    /// Gets the annotation item model.
    /// </summary>
    /// <returns>AnnotationItemModel.</returns>
    protected virtual AnnotationItemModel GetAnnotationItemModel() => null;

    protected virtual ExternalMetadataAssemblyData GetExternalMetadataAssemblyData(bool onlyPublic = true, bool createIfNotExist = true) => null;

    #endregion External metadata
  }
}
