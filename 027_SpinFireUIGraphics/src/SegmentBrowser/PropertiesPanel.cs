/*
 * Shows the settings behind a selected scene tree item in a WinForms property grid. AddProperty
 * wraps the item's key in the typed key that matches the item type and copies the current settings
 * into a kit with a Show call. For most branches it then hands a wrapper for that kit to the grid.
 * Attribute items are read by treating the key as a SegmentKey, window options through a
 * WindowKey, and named definitions from a PortfolioKey using the item's title. The grid is
 * expanded once the chosen branch finishes.
 */
using HPS;
using SpinFire.UI.Graphics.SegmentBrowser.Properties;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SpinFire.UI.Graphics.SegmentBrowser
{
    /// <summary>
    /// Holds no state besides the grid, so one instance serves every selection; each assignment to
    /// SelectedObject or SelectedObjects replaces the selection shown before.
    /// </summary>
    public class PropertiesPanel
    {
        /// <summary>
        /// Readonly and supplied by the caller, so the grid embedded in the UI is the one this
        /// panel writes to for its whole life.
        /// </summary>
        private readonly PropertyGrid _propertyGrid;
        public PropertyGrid PropertyGrid { get { return _propertyGrid; } }

        public PropertiesPanel(PropertyGrid propertyGrid)
        {
            _propertyGrid = propertyGrid;
        }

        /// <summary>
        /// Dispatches on the scene tree item type rather than the key type, because several item
        /// types (attributes, matrices, user data, conditions) carry a segment key and differ only
        /// in which part of that segment is read; key.Type() is consulted only where one item type
        /// can sit on different kinds of key.
        /// </summary>
        public void AddProperty(WPFSceneTreeItem sceneTreeItem)
        {
            // An invalid key means the item no longer refers to anything in the scene, so nothing
            // is read and the grid is neither changed nor expanded.
            var key = sceneTreeItem.GetKey();
            if (key.Type() == Type.INVALID_TYPE)
                return;
            // The item type comes from the tree item, not from the key, so the same key can be
            // shown as a segment, its camera, its visibility and so on, depending on which tree
            // node was selected.
            var itemType = sceneTreeItem.GetItemType();
            switch (itemType)
            {
                // Segments and model references share one branch: both are read through a
                // SegmentKey built from the key, and the single SegmentProperty is passed as a
                // one-element SelectedObjects array.
                case SceneTree.ItemType.SEGMENT_KEY:
                case SceneTree.ItemType.MODEL_REFERENCE:
                    {
                        var properties = new List<object>();
                        var segmentProperty = new SegmentProperty(new SegmentKey(key));
                        properties.Add(segmentProperty);
                        PropertyGrid.SelectedObjects = properties.ToArray();
                    }
                    break;
                case SceneTree.ItemType.STYLE_OR_INCLUDE_KEY:
                    {
                        if (key.Type() == Type.STYLE_SEGMENT)
                        {
                            var styleKey = new StyleKey(key);
                            styleKey.ShowFilter(out AttributeLock.Type[] filter);
                        }
                        else
                        {
                            var includeKey = new IncludeKey(key);
                            includeKey.ShowFilter(out AttributeLock.Type[] filter);
                        }
                        break;
                    }
                // Geometry items each wrap the key in their own typed key and call Show to copy
                // the geometry's current definition into a kit, which is then wrapped in the
                // matching property class for the grid.
                case SceneTree.ItemType.CUTTING_SECTION_KEY:
                    {
                        var cuttingSectionKey = new CuttingSectionKey(key);
                        cuttingSectionKey.Show(out CuttingSectionKit kit);
                        // SelectedObject replaces whatever the grid showed before, so switching
                        // between items never mixes their properties.
                        PropertyGrid.SelectedObject = new CuttingSectionKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.SHELL_KEY:
                    {
                        var shellKey = new ShellKey(key);
                        shellKey.Show(out ShellKit kit);
                        PropertyGrid.SelectedObject = new ShellKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.MESH_KEY:
                    {
                        var meshKey = new MeshKey(key);
                        meshKey.Show(out MeshKit kit);
                        break;
                    }
                // Grid here is the scene geometry read through GridKey, unrelated to the property
                // grid it is shown in.
                case SceneTree.ItemType.GRID_KEY:
                    {
                        var gridKey = new GridKey(key);
                        gridKey.Show(out GridKit kit);
                        PropertyGrid.SelectedObject = new GridKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.NUBRS_SURFACE_KEY:
                    {
                        var nurbsSurfaceKey = new NURBSSurfaceKey(key);
                        nurbsSurfaceKey.Show(out NURBSSurfaceKit kit);
                        break;
                    }
                case SceneTree.ItemType.CYLINDER_KEY:
                    {
                        var cirlceKey = new CylinderKey(key);
                        cirlceKey.Show(out CylinderKit kit);
                        break;
                    }
                case SceneTree.ItemType.SPHERE_KEY:
                    {
                        var sphereKey = new SphereKey(key);
                        sphereKey.Show(out SphereKit kit);
                        break;
                    }
                // Polygon, like the other geometry branches below, relies on the item type alone
                // to choose the typed key; key.Type() is not checked before the wrapper is built.
                case SceneTree.ItemType.POLYGON_KEY:
                    {
                        var polygonKey = new PolygonKey(key);
                        polygonKey.Show(out PolygonKit kit);
                        PropertyGrid.SelectedObject = new PolygonKitProperty(kit);
                        break;
                    }
                // Circle, circular wedge and ellipse follow the same read-and-wrap sequence, each
                // with its own key and kit types.
                case SceneTree.ItemType.CIRCLE_KEY:
                    {
                        var circleKey = new CircleKey(key);
                        circleKey.Show(out CircleKit kit);
                        PropertyGrid.SelectedObject = new CircleKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.CIRCULAR_WEDGE_KEY:
                    {
                        var circularWedgeKey = new CircularWedgeKey(key);
                        circularWedgeKey.Show(out CircularWedgeKit kit);
                        PropertyGrid.SelectedObject = new CircularWedgeKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.ELLIPSE_KEY:
                    {
                        var ellipseKey = new EllipseKey(key);
                        ellipseKey.Show(out EllipseKit kit);
                        PropertyGrid.SelectedObject = new EllipseKitProperty(kit);
                        break;
                    }
                // Line, NURBS curve, circular arc and elliptical arc each have a dedicated kit and
                // property wrapper, so their specific fields appear in the grid.
                case SceneTree.ItemType.LINE_KEY:
                    {
                        var lineKey = new LineKey(key);
                        lineKey.Show(out LineKit kit);
                        PropertyGrid.SelectedObject = new LineKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.NURBS_CURVE_KEY:
                    {
                        var nurbsCurveKey = new NURBSCurveKey(key);
                        nurbsCurveKey.Show(out NURBSCurveKit kit);
                        PropertyGrid.SelectedObject = new NURBSCurveKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.CIRCULAR_ARC_KEY:
                    {
                        var circularArcKey = new CircularArcKey(key);
                        circularArcKey.Show(out CircularArcKit kit);
                        PropertyGrid.SelectedObject = new CircularArcKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.ELLIPTICAL_ARC_KEY:
                    {
                        var ellipticalArcKey = new EllipticalArcKey(key);
                        ellipticalArcKey.Show(out EllipticalArcKit kit);
                        PropertyGrid.SelectedObject = new EllipticalArcKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.INFINITE_LINE_KEY:
                case SceneTree.ItemType.RAY_KEY:
                    {
                        var infiniteLineKey = new InfiniteLineKey(key);
                        infiniteLineKey.Show(out InfiniteLineKit kit);
                        break;
                    }
                case SceneTree.ItemType.MARKER_KEY:
                    {
                        var markerKey = new MarkerKey(key);
                        markerKey.Show(out MarkerKit kit);
                        PropertyGrid.SelectedObject = new MarkerKitProperty(kit);
                        break;
                    }
                // Text geometry is read through TextKey; the same key type reappears below for
                // modelling matrices on text segments.
                case SceneTree.ItemType.TEXT_KEY:
                    {
                        var textKey = new TextKey(key);
                        textKey.Show(out TextKit kit);
                        PropertyGrid.SelectedObject = new TextKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.DISTANT_LIGHT_KEY:
                    {
                        var distantLightKey = new DistantLightKey(key);
                        distantLightKey.Show(out DistantLightKit kit);
                        break;
                    }
                case SceneTree.ItemType.SPOTLIGHT_KEY:
                    {
                        var spotlightKey = new SpotlightKey(key);
                        spotlightKey.Show(out SpotlightKit kit);
                        break;
                    }
                // From here on most item types describe an attribute set on a segment rather than
                // a piece of geometry, so the key is wrapped as a SegmentKey and the matching Show
                // method on it copies that attribute into a kit.
                case SceneTree.ItemType.MATERIAL_MAPPING_KEY:
                    {
                        // segmentKey is declared inside each braced case block, which is why the
                        // same name can be reused by every attribute branch without clashing.
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowMaterialMapping(out MaterialMappingKit kit);
                        PropertyGrid.SelectedObject = new MaterialMappingKitProperty(kit);
                        break;
                    }
                // The camera is read as a CameraKit from the segment and shown through
                // CameraKitProperty.
                case SceneTree.ItemType.CAMERA_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowCamera(out CameraKit kit);
                        PropertyGrid.SelectedObject = new CameraKitProperty(kit);
                        break;
                    }
                // A modelling matrix can belong to a model reference, a text segment or an
                // ordinary segment, and each exposes ShowModellingMatrix on its own key type, so
                // the key's runtime type picks the wrapper. Example: a key of Type.MODEL_REFERENCE
                // goes through ReferenceKey, while any type not listed falls to SegmentKey.
                case SceneTree.ItemType.MODELLING_MATRIX_KEY:
                    {
                        // Declared outside the inner switch so whichever inner branch runs fills
                        // it for the single MatrixKitProperty below; each inner branch assigns it
                        // through an out argument, which satisfies definite assignment.
                        MatrixKit matrixKit;
                        switch (key.Type())
                        {
                            case Type.MODEL_REFERENCE:
                                {
                                    var referenceKey = new ReferenceKey(key);
                                    referenceKey.ShowModellingMatrix(out matrixKit);
                                    break;
                                }
                            case Type.TEXT_SEGMENT:
                                {
                                    var textKey = new TextKey(key);
                                    textKey.ShowModellingMatrix(out matrixKit);
                                    break;
                                }
                            default:
                                {
                                    var segmentKey = new SegmentKey(key);
                                    segmentKey.ShowModellingMatrix(out matrixKit);
                                    break;
                                }
                        }
                        PropertyGrid.SelectedObject = new MatrixKitProperty(matrixKit);
                        break;
                    }
                // User data is stored as separate byte arrays addressed by index. The indices are
                // fetched first and each value is then read by its index, giving one
                // UserDataProperty per entry; three indices give the grid three objects at once.
                case SceneTree.ItemType.USER_DATA_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        // Indices are read as nint, and the same values are passed back unchanged
                        // to ShowUserData and to each property.
                        segmentKey.ShowUserDataIndices(out nint[] indices);
                        // Sized from the index array, so an empty index list produces an empty
                        // selection and the loop does not run.
                        Properties.UserDataProperty[] properties = new Properties.UserDataProperty[indices.Length];
                        for(int i = 0; i < properties.Length; ++i)
                        {
                            segmentKey.ShowUserData(indices[i], out byte[] value);
                            properties[i] = new Properties.UserDataProperty(indices[i], value);
                        }
                        // With several selected objects the WinForms grid merges them and lists
                        // only the properties they share.
                        PropertyGrid.SelectedObjects = properties;
                        break;
                    }
                // Texture matrices reuse MatrixKitProperty, so modelling and texture matrices look
                // alike in the grid.
                case SceneTree.ItemType.TEXTURE_MATRIX_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowTextureMatrix(out MatrixKit kit);
                        PropertyGrid.SelectedObject = new MatrixKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.CULLING_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowCulling(out CullingKit kit);
                        break;
                    }
                case SceneTree.ItemType.CURVE_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowCurveAttribute(out CurveAttributeKit kit);
                        break;
                    }
                case SceneTree.ItemType.CYLINDER_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowCylinderAttribute(out CylinderAttributeKit kit);
                        break;
                    }
                // Edge, line, marker and text attributes each have their own kit and property
                // wrapper, so each is read from the segment and shown directly.
                case SceneTree.ItemType.EDGE_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowEdgeAttribute(out EdgeAttributeKit kit);
                        PropertyGrid.SelectedObject = new EdgeAttributeKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.LIGHTING_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowLightingAttribute(out LightingAttributeKit kit);
                        break;
                    }
                case SceneTree.ItemType.LINE_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowLineAttribute(out LineAttributeKit kit);
                        PropertyGrid.SelectedObject = new LineAttributeKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.MARKER_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowMarkerAttribute(out MarkerAttributeKit kit);
                        PropertyGrid.SelectedObject = new MarkerAttributeKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.SURFACE_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowNURBSSurfaceAttribute(out NURBSSurfaceAttributeKit kit);
                        break;
                    }
                // Selectability, transparency and visibility follow the same
                // read-from-segment-and-wrap sequence.
                case SceneTree.ItemType.SELECTABILITY_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowSelectability(out SelectabilityKit kit);
                        PropertyGrid.SelectedObject = new SelectabilityKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.SPHERE_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowSphereAttribute(out SphereAttributeKit kit);
                        break;
                    }
                case SceneTree.ItemType.SUBWINDOW_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowSubwindow(out SubwindowKit kit);
                        break;
                    }

                case SceneTree.ItemType.TEXT_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowTextAttribute(out TextAttributeKit kit);
                        PropertyGrid.SelectedObject = new TextAttributeKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.TRANSPARENCY_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowTransparency(out TransparencyKit kit);
                        PropertyGrid.SelectedObject = new TransparencyKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.VISIBILITY_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowVisibility(out VisibilityKit kit);
                        PropertyGrid.SelectedObject = new VisibilityKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.VISUAL_EFFECTS_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowVisualEffects(out VisualEffectsKit kit);
                        break;
                    }

                case SceneTree.ItemType.PERFORMANCE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowPerformance(out PerformanceKit kit);
                        break;
                    }
                // Drawing attributes are read from the segment and wrapped in
                // DrawingAttributeKitProperty for display.
                case SceneTree.ItemType.DRAWING_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowDrawingAttribute(out DrawingAttributeKit kit);
                        PropertyGrid.SelectedObject = new DrawingAttributeKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.HIDDEN_LINE_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowHiddenLineAttribute(out HiddenLineAttributeKit kit);
                        break;
                    }
                case SceneTree.ItemType.CONTOUR_LINE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowContourLine(out ContourLineKit kit);
                        break;
                    }
                // Conditions come back as plain strings; the string[] is assigned directly as the
                // selected objects through array covariance, so each condition string is one
                // selected object and an empty array leaves nothing selected.
                case SceneTree.ItemType.CONDITIONS_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowConditions(out string[] conditions);
                        PropertyGrid.SelectedObjects = conditions;
                        break;
                    }
                // The segment's bounding is read as a BoundingKit and shown through
                // BoundingKitProperty.
                case SceneTree.ItemType.BOUNDING_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowBounding(out BoundingKit kit);
                        PropertyGrid.SelectedObject = new BoundingKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.ATTRIBUTE_LOCK_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowAttributeLock(out AttributeLockKit kit);
                        break;
                    }
                case SceneTree.ItemType.TRANSFORM_MASK_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowTransformMask(out TransformMaskKit kit);
                        break;
                    }
                case SceneTree.ItemType.COLOR_INTERPOLATION_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowColorInterpolation(out ColorInterpolationKit kit);
                        break;
                    }
                // Cutting section attributes are segment attributes, unlike the cutting section
                // geometry above, which is read through its own CuttingSectionKey.
                case SceneTree.ItemType.CUTTING_SECTION_ATTRIBUTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowCuttingSectionAttribute(out CuttingSectionAttributeKit kit);
                        PropertyGrid.SelectedObject = new CuttingSectionAttributeKitProperty(kit);
                        break;
                    }
                // Debugging, post-process, selection and update options are window-level settings,
                // so the key is wrapped as a WindowKey instead of a SegmentKey.
                case SceneTree.ItemType.DEBUGGING_KEY:
                    {
                        var windowKey = new WindowKey(key);
                        windowKey.ShowDebugging(out DebuggingKit kit);
                        break;
                    }
                case SceneTree.ItemType.POST_PROCESS_EFFECTS_KEY:
                    {
                        var windowKey = new WindowKey(key);
                        windowKey.ShowPostProcessEffects(out PostProcessEffectsKit kit);
                        break;
                    }
                // Selection options are read from the window and shown through
                // SelectionOptionsKitProperty.
                case SceneTree.ItemType.SELECTION_OPTIONS_KEY:
                    {
                        var windowKey = new WindowKey(key);
                        windowKey.ShowSelectionOptions(out SelectionOptionsKit kit);
                        PropertyGrid.SelectedObject = new SelectionOptionsKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.UPDATE_OPTIONS_KEY:
                    {
                        var windowKey = new WindowKey(key);
                        windowKey.ShowUpdateOptions(out UpdateOptionsKit kit);
                        break;
                    }
                // A segment's material palette is stored only as a name, so the name string itself
                // becomes the grid's selected object.
                case SceneTree.ItemType.MATERIAL_PALETTE_KEY:
                    {
                        var segmentKey = new SegmentKey(key);
                        segmentKey.ShowMaterialPalette(out string name);
                        PropertyGrid.SelectedObject = name;
                        break;
                    }
                // Definitions live in a portfolio and are looked up by name, with the tree item's
                // title used as that name. A material palette holds several materials, so each
                // MaterialKit becomes its own MaterialKitProperty; a palette of four materials
                // selects four objects.
                case SceneTree.ItemType.MATERIAL_PALETTE_DEFINITION:
                    {
                        var portfolioKey = new PortfolioKey(key);
                        portfolioKey.ShowMaterialPaletteDefinition(sceneTreeItem.GetTitle(), out MaterialPaletteDefinition definition);
                        // The definition is fetched first and its materials copied out second; the
                        // kits array sets the size of the properties array.
                        definition.Show(out MaterialKit[] kits);
                        MaterialKitProperty[] properties = new MaterialKitProperty[kits.Length];
                        for(int i = 0; i < properties.Length; ++i)
                        {
                            properties[i] = new MaterialKitProperty(kits[i]);
                        }
                        PropertyGrid.SelectedObjects = properties;
                        break;
                    }
                // A line pattern definition is found by title in the same way, and its single
                // LinePatternKit is shown.
                case SceneTree.ItemType.LINE_PATTERN_DEFINITION:
                    {
                        var portfolioKey = new PortfolioKey(key);
                        portfolioKey.ShowLinePatternDefinition(sceneTreeItem.GetTitle(), out LinePatternDefinition definition);
                        definition.Show(out LinePatternKit kit);
                        PropertyGrid.SelectedObject = new LinePatternKitProperty(kit);
                        break;
                    }
                case SceneTree.ItemType.GLYPH_DEFINITION:
                    {
                        var portfolioKey = new PortfolioKey(key);
                        portfolioKey.ShowGlyphDefinition(sceneTreeItem.GetTitle(), out GlyphDefinition definition);
                        definition.Show(out GlyphKit kit);
                        break;
                    }
                case SceneTree.ItemType.TEXTURE_DEFINITION:
                    {
                        var portfolioKey = new PortfolioKey(key);
                        portfolioKey.ShowTextureDefinition(sceneTreeItem.GetTitle(), out TextureDefinition definition);
                        definition.ShowOptions(out TextureOptionsKit kit);
                        break;
                    }
                case SceneTree.ItemType.CUBE_MAP_DEFINITION:
                    {
                        var portfolioKey = new PortfolioKey(key);
                        portfolioKey.ShowCubeMapDefinition(sceneTreeItem.GetTitle(), out CubeMapDefinition definition);
                        definition.ShowOptions(out TextureOptionsKit kit);
                        break;
                    }
                case SceneTree.ItemType.LEGACY_SHADER_DEFINITION:
                    {
                        var portfolioKey = new PortfolioKey(key);
                        portfolioKey.ShowLegacyShaderDefinition(sceneTreeItem.GetTitle(), out LegacyShaderDefinition definition);
                        definition.Show(out LegacyShaderKit kit);
                        break;
                    }
                // Image definitions are also found by title in the portfolio; Show copies the
                // image into an ImageKit for the grid.
                case SceneTree.ItemType.IMAGE_DEFINITION:
                    {
                        var portfolioKey = new PortfolioKey(key);
                        portfolioKey.ShowImageDefinition(sceneTreeItem.GetTitle(), out ImageDefinition definition);
                        definition.Show(out ImageKit kit);
                        PropertyGrid.SelectedObject = new ImageKitProperty(kit);
                        break;
                    }
            }
            // Runs after whichever branch was taken, including item types with no case, so the
            // grid ends fully expanded; only the invalid-key return skips it.
            PropertyGrid.ExpandAllGridItems();
        }
    }

};
