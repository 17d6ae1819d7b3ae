// Stand-in for the HOOPS Visualize renderer (HPS): what the segment browser reads back (the Show forms of the
// kits and keys, the scene tree the browser walks) and the values of HPS types that the UI.Graphics part names.
// Each Show reads what the matching Set stored and reports false for what nothing set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public partial class Kit
    {
        /// <summary>The user data stored under "UserData" + index, as index and bytes pairs.</summary>
        internal bool ShowUserDataItems(out IntPtr[] out_indices, out byte[][] out_data)
        {
            var items = bag.Where(kv => kv.Key.StartsWith("UserData") && kv.Value is byte[] && long.TryParse(kv.Key.Substring(8), out _)).ToList();
            out_indices = items.Select(kv => new IntPtr(long.Parse(kv.Key.Substring(8)))).ToArray();
            out_data = items.Select(kv => (byte[])((byte[])kv.Value).Clone()).ToArray();
            return items.Count > 0;
        }

        /// <summary>The stored per-vertex or per-face arrays over [start, start + count); a missing entry reads as not valid.</summary>
        internal bool ShowRange<T1, T2>(string key, ulong start, ulong count, out T1[] first, out T2[] second)
        {
            first = Slice<T1>(key, start, count, out bool ok);
            second = Slice<T2>(key, start, count, out _);
            if (typeof(T1) == typeof(bool)) first = (T1[])(object)Valid(key, start, count);
            return ok;
        }

        internal bool ShowRange<T1, T2>(string key, ulong start, ulong count, out T1[] first, out T2[] second, out ulong width)
        {
            width = Has(key + "Width") ? Get<ulong>(key + "Width") : 0UL;
            return ShowRange(key, start, count, out first, out second);
        }

        internal bool ShowRange<T1, T2, T3>(string key, ulong start, ulong count, out T1[] types, out T2[] second, out T3[] third)
        {
            second = Slice<T2>(key, start, count, out bool ok);
            third = Slice<T3>(key, start, count, out _);
            types = Enumerable.Range(0, (int)count).Select(i => (T1)(object)(ok && i + (int)start < Stored(key).Length ? Material.Type.RGBColor : Material.Type.None)).ToArray();
            return ok;
        }

        internal bool ShowRange<T1, T2, T3, T4>(string key, ulong start, ulong count, out T1[] types, out T2[] second, out T3[] third, out T4[] fourth)
        {
            fourth = Slice<T4>(key, start, count, out _);
            return ShowRange(key, start, count, out types, out second, out third);
        }

        private Array Stored(string key) => bag.TryGetValue(key, out var v) && v is Array a ? a : new object[0];

        private T[] Slice<T>(string key, ulong start, ulong count, out bool found)
        {
            var stored = Stored(key) as T[];
            found = stored != null && (ulong)stored.Length > start;
            var result = new T[count];
            if (stored != null) for (ulong i = 0; i < count && start + i < (ulong)stored.Length; i++) result[i] = stored[start + i];
            return result;
        }

        private bool[] Valid(string key, ulong start, ulong count)
        {
            int length = Stored(key).Length;
            return Enumerable.Range(0, (int)count).Select(i => (ulong)i + start < (ulong)length).ToArray();
        }
    }

    public partial class MaterialMappingKit
    {
        /// <summary>A material set as a kit reads back as Kit, a plain colour as RGBAColor.</summary>
        internal bool ShowMaterial(string key, out Material.Type type, out MaterialKit kit, out float value)
        {
            value = 0;
            if (Show(key, out kit)) { kit = (MaterialKit)kit.Copy(); type = Material.Type.Kit; return true; }
            kit = new MaterialKit();
            string colorKey = key.Replace("Material", "Color");
            if (!Show(colorKey, out RGBAColor color)) { type = Material.Type.None; return false; }
            kit.SetDiffuse(color);
            type = Material.Type.RGBAColor;
            return true;
        }
    }

    public partial class Shell
    {
    }

    public partial class SphereAttributeKit : Kit { }
    public partial class NURBSSurfaceAttributeKit : Kit { }
    public partial class CylinderAttributeKit : Kit { }
    public partial class ContourLineKit : Kit { }
    public partial class DebuggingKit : Kit { }
    public partial class UpdateOptionsKit : Kit { }
    public partial class LegacyShaderKit : Kit { }

    public partial class MaterialPaletteDefinition : Definition
    {
    }

    public partial class CubeMapDefinition : Definition
    {
        internal CubeMapDefinition(Node n) : base(n) { }
        public CubeMapDefinition() { }
        public void ShowOptions(out TextureOptionsKit out_kit) { out_kit = (TextureOptionsKit)(node?.Data as TextureOptionsKit ?? new TextureOptionsKit()).Copy(); }
    }

    public partial class LegacyShaderDefinition : Definition
    {
        internal LegacyShaderDefinition(Node n) : base(n) { }
        public LegacyShaderDefinition() { }
        public void Show(out LegacyShaderKit out_kit) { out_kit = (LegacyShaderKit)(node?.Data as LegacyShaderKit ?? new LegacyShaderKit()).Copy(); }
    }

    public partial class TextureDefinition
    {
        public void ShowOptions(out TextureOptionsKit out_kit) { out_kit = (TextureOptionsKit)(node?.Data as TextureOptionsKit ?? new TextureOptionsKit()).Copy(); }
    }

    public partial class PortfolioKey
    {
        public bool ShowCubeMapDefinition(string in_name, out CubeMapDefinition out_found) { var n = Find(HPS.Type.CubeMapDefinition, in_name); out_found = n == null ? new CubeMapDefinition() : new CubeMapDefinition(n); return n != null; }
        public bool ShowLegacyShaderDefinition(string in_name, out LegacyShaderDefinition out_found) { var n = Find(HPS.Type.ShaderDefinition, in_name); out_found = n == null ? new LegacyShaderDefinition() : new LegacyShaderDefinition(n); return n != null; }
    }

    public partial class StyleKey
    {
        /// <summary>The attribute types the style leaves out (none are filtered here).</summary>
        public bool ShowFilter(out AttributeLock.Type[] out_types) { out_types = node?.Attrs.TryGetValue("Filter", out var f) == true ? (AttributeLock.Type[])f : new AttributeLock.Type[0]; return out_types.Length > 0; }
    }

    public partial class IncludeKey
    {
        public bool ShowFilter(out AttributeLock.Type[] out_types) { out_types = node?.Attrs.TryGetValue("Filter", out var f) == true ? (AttributeLock.Type[])f : new AttributeLock.Type[0]; return out_types.Length > 0; }
    }

    public partial class ReferenceKey
    {
        public bool ShowModellingMatrix(out MatrixKit out_kit) { var ok = node?.Attrs.TryGetValue("ModellingMatrix", out var m) == true && m is MatrixKit; out_kit = ok ? (MatrixKit)((MatrixKit)node.Attrs["ModellingMatrix"]).Copy() : new MatrixKit(); return ok; }
    }

    public partial class TextKey
    {
        public bool ShowModellingMatrix(out MatrixKit out_kit) { Show(out TextKit kit); return kit.ShowModellingMatrix(out out_kit); }
    }

    public partial class SpotlightKey
    {
        public void Show(out SpotlightKit out_kit) { out_kit = (SpotlightKit)Kit<SpotlightKit>().Copy(); }
    }

    public partial class NURBSSurfaceKey
    {
        public void Show(out NURBSSurfaceKit out_kit) { out_kit = (NURBSSurfaceKit)Kit<NURBSSurfaceKit>().Copy(); }
    }

    public partial class SelectionItem
    {
        /// <summary>The faces of the selected shell that the selection hit (the stand-in's selection holds no face list).</summary>
        public bool ShowFaces(out ulong[] out_faces) { out_faces = new ulong[0]; return false; }
        public bool ShowSelectionPosition(out WindowPoint out_location) { out_location = position; return key != null; }
        internal WindowPoint position;
    }

    public partial class ShellKit
    {
        public bool ShowMaterialMapping(out MaterialMappingKit materialKit) => Show("MaterialMapping", out materialKit);
        public bool ShowUserData(out IntPtr[] keyArray, out byte[][] dataArray) => ShowUserDataItems(out keyArray, out dataArray);
        public bool ShowVertexNormalsByRange(ulong in_start, ulong in_count, out bool[] valids, out Vector[] normals) => ShowRange("VertexNormals", in_start, in_count, out valids, out normals);
        public bool ShowVertexParametersByRange(ulong in_start, ulong in_count, out bool[] valids, out float[] parameters, out UInt64 dimension) => ShowRange("VertexParameters", in_start, in_count, out valids, out parameters, out dimension);
        public bool ShowVertexVisibilitiesByRange(ulong in_start, ulong in_count, out bool[] valids, out bool[] visibilities) => ShowRange("VertexVisibilities", in_start, in_count, out valids, out visibilities);
        public bool ShowFaceColorsByRange(ulong in_start, ulong in_count, out Material.Type[] types, out RGBColor[] colors, out float[] alphas) => ShowRange("FaceColors", in_start, in_count, out types, out colors, out alphas);
        public bool ShowFaceNormalsByRange(ulong in_start, ulong in_count, out bool[] valids, out Vector[] normals) => ShowRange("FaceNormals", in_start, in_count, out valids, out normals);
        public bool ShowFaceVisibilitiesByRange(ulong in_start, ulong in_count, out bool[] valids, out bool[] visibilities) => ShowRange("FaceVisibilities", in_start, in_count, out valids, out visibilities);
        public bool ShowVertexColorsByRange(ulong in_start, ulong in_count, Shell.Component in_component, out Material.Type[] types, out RGBColor[] rgbs, out RGBAColor[] rgbas, out float[] scales) => ShowRange("VertexColors", in_start, in_count, out types, out rgbs, out rgbas, out scales);
    }

    public partial class PolygonKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowUserData(out IntPtr[] keyArray, out byte[][] dataArray) => ShowUserDataItems(out keyArray, out dataArray);
    }

    public partial class SelectabilityKit
    {
        public bool ShowWindows(out HPS.Selectability.Value value) => Show("Windows", out value);
        public bool ShowEdges(out HPS.Selectability.Value value) => Show("Edges", out value);
        public bool ShowLights(out HPS.Selectability.Value value) => Show("Lights", out value);
        public bool ShowLines(out HPS.Selectability.Value value) => Show("Lines", out value);
        public bool ShowMarkers(out HPS.Selectability.Value value) => Show("Markers", out value);
        public bool ShowVertices(out HPS.Selectability.Value value) => Show("Vertices", out value);
        public bool ShowText(out HPS.Selectability.Value value) => Show("Text", out value);
    }

    public partial class SelectionOptionsKit
    {
        public bool ShowInternalLimit(out UInt64 limit) => Show("InternalLimit", out limit);
        public bool ShowRelatedLimit(out UInt64 limit) => Show("RelatedLimit", out limit);
        public bool ShowAlgorithm(out HPS.Selection.Algorithm algorithm) => Show("Algorithm", out algorithm);
        public bool ShowGranularity(out HPS.Selection.Granularity granularity) => Show("Granularity", out granularity);
    }

    public partial class CircleKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowUserData(out System.IntPtr[] userDataHandles, out byte[][] datas) => ShowUserDataItems(out userDataHandles, out datas);
    }

    public partial class CircularArcKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowUserData(out System.IntPtr[] userDataHandles, out byte[][] datas) => ShowUserDataItems(out userDataHandles, out datas);
    }

    public partial class CircularWedgeKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowUserData(out System.IntPtr[] userDataHandles, out byte[][] datas) => ShowUserDataItems(out userDataHandles, out datas);
    }

    public partial class CullingKit
    {
        public bool ShowDeferralExtent(out bool state, out uint extent) { var ok = Show("DeferralExtent", out state); Show("DeferralExtent2", out extent); return ok; }
        public bool ShowExtent(out bool state, out uint extent) { var ok = Show("Extent", out state); Show("Extent2", out extent); return ok; }
        public bool ShowBackFace(out bool state) => Show("BackFace", out state);
        public bool ShowVector(out bool state, out Vector vector) { var ok = Show("Vector", out state); Show("Vector2", out vector); return ok; }
        public bool ShowVectorTolerance(out float tolerance) => Show("VectorTolerance", out tolerance);
        public bool ShowFrustum(out bool state) => Show("Frustum", out state);
    }

    public partial class CuttingSectionAttributeKit
    {
        public bool ShowCuttingLevel(out CuttingSection.CuttingLevel cuttingLevel) => Show("CuttingLevel", out cuttingLevel);
        public bool ShowCappingLevel(out CuttingSection.CappingLevel cappingLevel) => Show("CappingLevel", out cappingLevel);
        public bool ShowMaterialPreference(out CuttingSection.MaterialPreference materialPreference) => Show("MaterialPreference", out materialPreference);
        public bool ShowEdgeWeight(out float edgeWeight, out Line.SizeUnits edgeWeightUnits) { var ok = Show("EdgeWeight", out edgeWeight); Show("EdgeWeight2", out edgeWeightUnits); return ok; }
        public bool ShowTolerance(out float tolerance, out CuttingSection.ToleranceUnits toleranceUnits) { var ok = Show("Tolerance", out tolerance); Show("Tolerance2", out toleranceUnits); return ok; }
    }

    public partial class CuttingSectionKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowVisualization(out CuttingSection.Mode out_mode, out RGBAColor out_color, out float out_scale) { var ok = Show("Mode", out out_mode); Show("Color", out out_color); Show("Scale", out out_scale); return ok; }
        public bool ShowUserData(out System.IntPtr[] userDataHandles, out byte[][] datas) => ShowUserDataItems(out userDataHandles, out datas);
    }

    public partial class DrawingAttributeKit
    {
        public bool ShowPolygonHandedness(out HPS.Drawing.Handedness out_handedness) => Show("PolygonHandedness", out out_handedness);
        public bool ShowWorldHandedness(out HPS.Drawing.Handedness out_handedness) => Show("WorldHandedness", out out_handedness);
        public bool ShowFaceDisplacement(out bool out_state, out int out_buckets) { var ok = Show("FaceDisplacement", out out_state); Show("FaceDisplacement2", out out_buckets); return ok; }
        public bool ShowGeneralDisplacement(out bool out_state, out int out_buckets) { var ok = Show("GeneralDisplacement", out out_state); Show("GeneralDisplacement2", out out_buckets); return ok; }
        public bool ShowVertexDisplacement(out bool out_state, out int out_buckets) { var ok = Show("VertexDisplacement", out out_state); Show("VertexDisplacement2", out out_buckets); return ok; }
        public bool ShowDeferral(out int out_deferral) => Show("Deferral", out out_deferral);
        public bool ShowClipRegion(out HPS.Point[][] loops, out HPS.Drawing.ClipSpace space, out HPS.Drawing.ClipOperation operation) { var ok = Show("ClipRegion", out loops); Show("ClipRegion2", out space); Show("ClipRegion3", out operation); return ok; }
    }

    public partial class EdgeAttributeKit
    {
        public bool ShowPattern(out string pattern) => Show("Pattern", out pattern);
        public bool ShowHardAngle(out float angle) => Show("HardAngle", out angle);
    }

    public partial class EllipseKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowUserData(out nint[] keys, out byte[][] values) => ShowUserDataItems(out keys, out values);
    }

    public partial class EllipticalArcKit
    {
        public bool ShowUserData(out nint[] keys, out byte[][] values) => ShowUserDataItems(out keys, out values);
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
    }

    public partial class GridKit
    {
        public bool ShowFirstCount(out int number1) => Show("FirstCount", out number1);
        public bool ShowSecondCount(out int number2) => Show("SecondCount", out number2);
        public bool ShowUserData(out nint[] keys, out byte[][] values) => ShowUserDataItems(out keys, out values);
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowType(out HPS.Grid.Type type) => Show("Type", out type);
        public bool ShowFirstPoint(out HPS.Point point1) => Show("FirstPoint", out point1);
        public bool ShowSecondPoint(out HPS.Point point2) => Show("SecondPoint", out point2);
    }

    public partial class ImageKit
    {
        public bool ShowCompressionQuality(out float compressionQuality) => Show("CompressionQuality", out compressionQuality);
        public bool ShowDownSampling(out bool downSampling) => Show("DownSampling", out downSampling);
    }

    public partial class LineKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowUserData(out nint[] keys, out byte[][] data) => ShowUserDataItems(out keys, out data);
    }

    public partial class LinePatternKit
    {
        public bool ShowJoin(out HPS.LinePattern.Join join) => Show("Join", out join);
    }

    public partial class LinePatternOptionsKit
    {
        public bool ShowInnerCap(out HPS.LinePattern.Cap start_cap_caps) => Show("InnerCap", out start_cap_caps);
    }

    public partial class MarkerKit
    {
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
        public bool ShowUserData(out IntPtr[] userDataKeys, out Byte[][] userDataValues) => ShowUserDataItems(out userDataKeys, out userDataValues);
    }

    public partial class MaterialKit
    {
        public bool ShowEnvironment(out HPS.Material.Type environment_type, out HPS.RGBAColor environment_tcolor, out string environment_texture) { var ok = Show("Environment", out environment_type); Show("Environment2", out environment_tcolor); Show("Environment3", out environment_texture); return ok; }
        public bool ShowSpecular(out HPS.Material.Type specular_type, out HPS.RGBAColor specular_tcolor, out string specular_texture) { var ok = Show("Specular", out specular_type); Show("Specular2", out specular_tcolor); Show("Specular3", out specular_texture); return ok; }
        public bool ShowTransmission(out HPS.Material.Type transmission_type, out HPS.RGBAColor transmission_tcolor, out string transmission_texture) { var ok = Show("Transmission", out transmission_type); Show("Transmission2", out transmission_tcolor); Show("Transmission3", out transmission_texture); return ok; }
        public bool ShowMirror(out HPS.Material.Type mirror_type, out HPS.RGBAColor mirror_tcolor, out string mirror_texture) { var ok = Show("Mirror", out mirror_type); Show("Mirror2", out mirror_tcolor); Show("Mirror3", out mirror_texture); return ok; }
        public bool ShowEmission(out HPS.Material.Type emission_type, out HPS.RGBAColor emission_tcolor, out string emission_texture) { var ok = Show("Emission", out emission_type); Show("Emission2", out emission_tcolor); Show("Emission3", out emission_texture); return ok; }
        public bool ShowBump(out string bump) => Show("Bump", out bump);
        public bool ShowGloss(out float gloss) => Show("Gloss", out gloss);
        public bool ShowDiffuseAlpha(out float alpha) => Show("DiffuseAlpha", out alpha);
        public bool ShowLegacyShader(out string shader_name) => Show("LegacyShader", out shader_name);
        public bool ShowDiffuseTexture(out HPS.Material.Type[] type, out HPS.RGBAColor[] tcolor, out string[] texture) { var ok = Show("DiffuseTexture", out type); Show("DiffuseTexture2", out tcolor); Show("DiffuseTexture3", out texture); return ok; }
    }

    public partial class MaterialMappingKit
    {
        public bool ShowAmbientLightUpColor(out HPS.Material.Type type, out HPS.RGBAColor tcolor, out float value) => ShowColor("AmbientLightUpColor", out type, out tcolor, out value);
        public bool ShowAmbientLightDownColor(out HPS.Material.Type type, out HPS.RGBAColor tcolor, out float value) => ShowColor("AmbientLightDownColor", out type, out tcolor, out value);
        public bool ShowFaceMaterial(out HPS.Material.Type type, out HPS.MaterialKit mkit, out float value) => ShowMaterial("FaceMaterial", out type, out mkit, out value);
        public bool ShowFrontFaceMaterial(out HPS.Material.Type type, out HPS.MaterialKit mkit, out float value) => ShowMaterial("FrontFaceMaterial", out type, out mkit, out value);
        public bool ShowBackFaceMaterial(out HPS.Material.Type type, out HPS.MaterialKit mkit, out float value) => ShowMaterial("BackFaceMaterial", out type, out mkit, out value);
        public bool ShowCutEdgeColor(out HPS.Material.Type type, out HPS.RGBAColor tcolor, out float value) => ShowColor("CutEdgeColor", out type, out tcolor, out value);
        public bool ShowEdgeMaterial(out HPS.Material.Type type, out HPS.MaterialKit mkit, out float value) => ShowMaterial("EdgeMaterial", out type, out mkit, out value);
        public bool ShowLightColor(out HPS.Material.Type type, out HPS.RGBAColor tcolor, out float value) => ShowColor("LightColor", out type, out tcolor, out value);
        public bool ShowMarkerColor(out HPS.Material.Type type, out HPS.RGBAColor tcolor, out float value) => ShowColor("MarkerColor", out type, out tcolor, out value);
        public bool ShowVertexMaterial(out HPS.Material.Type type, out HPS.MaterialKit mkit, out float value) => ShowMaterial("VertexMaterial", out type, out mkit, out value);
        public bool ShowWindowColor(out HPS.Material.Type type, out HPS.RGBAColor tcolor, out float value) => ShowColor("WindowColor", out type, out tcolor, out value);
        public bool ShowWindowContrastColor(out HPS.Material.Type type, out HPS.RGBAColor tcolor, out float value) => ShowColor("WindowContrastColor", out type, out tcolor, out value);
    }

    public partial class NURBSCurveKit
    {
        public bool ShowUserData(out IntPtr[] userDataKeys, out Byte[][] userDataValues) => ShowUserDataItems(out userDataKeys, out userDataValues);
        public bool ShowPriority(out int priority) => Show("Priority", out priority);
    }

    public partial class TextAttributeKit
    {
        public bool ShowAlignment(out Text.Alignment aHorzVert, out Text.ReferenceFrame aDepth, out Text.Justification aJustification) { var ok = Show("Alignment", out aHorzVert); Show("ReferenceFrame", out aDepth); Show("Justification", out aJustification); return ok; }
        public bool ShowBold(out bool aEnable) => Show("Bold", out aEnable);
        public bool ShowItalic(out bool aEnable) => Show("Italic", out aEnable);
        public bool ShowOverline(out bool aEnable) => Show("Overline", out aEnable);
        public bool ShowStrikethrough(out bool aEnable) => Show("Strikethrough", out aEnable);
        public bool ShowUnderline(out bool aEnable) => Show("Underline", out aEnable);
        public bool ShowSlant(out float aAngle) => Show("Slant", out aAngle);
        public bool ShowLineSpacing(out float aMultiplier) => Show("LineSpacing", out aMultiplier);
        public bool ShowRotation(out Text.Rotation aRot, out float aAngle) { var ok = Show("Rotation", out aAngle); aRot = ok ? Text.Rotation.Rotate : Text.Rotation.None; return ok; }
        public bool ShowExtraSpace(out bool aEnable, out float aSize, out Text.SizeUnits aUnits) { var ok = Show("ExtraSpace", out aEnable); Show("ExtraSpace2", out aSize); Show("ExtraSpace3", out aUnits); return ok; }
        public bool ShowGreeking(out bool aEnable, out float aSize, out Text.GreekingUnits aGreekUnits, out Text.GreekingMode aMode) { var ok = Show("Greeking", out aEnable); Show("Greeking2", out aSize); Show("Greeking3", out aGreekUnits); Show("Greeking4", out aMode); return ok; }
        public bool ShowSizeTolerance(out bool aEnable, out float aSize, out Text.SizeToleranceUnits aToleranceUnits) { var ok = Show("SizeTolerance", out aEnable); Show("SizeTolerance2", out aSize); Show("SizeTolerance3", out aToleranceUnits); return ok; }
        public bool ShowRenderer(out Text.Renderer aRend) => Show("Renderer", out aRend);
        public bool ShowPreference(out float aSmaller, out Text.SizeUnits aUnits, out Text.Preference aCutoffUnits, out Text.Preference aLarger) { var ok = Show("Preference", out aSmaller); Show("Preference2", out aUnits); Show("Preference3", out aCutoffUnits); Show("Preference4", out aLarger); return ok; }
        public bool ShowPath(out Vector aPath) => Show("Path", out aPath);
        public bool ShowSpacing(out float aMultiplier) => Show("Spacing", out aMultiplier);
        public bool ShowBackground(out bool aEnable, out string aName) { var ok = Show("Background", out aEnable); Show("BackgroundName", out aName); return ok; }
        public bool ShowBackgroundMargins(out float[] aMargins, out Text.MarginUnits[] aMarginUnits) { var ok = Show("BackgroundMargins", out aMargins); Show("BackgroundMargins2", out aMarginUnits); return ok; }
        public bool ShowBackgroundStyle(out string aName) => Show("BackgroundStyle", out aName);
    }

    public partial class TextKit
    {
        public bool ShowPriority(out int aPriority) => Show("Priority", out aPriority);
        public bool ShowModellingMatrix(out MatrixKit aMatrix) { var ok = Show("ModellingMatrix", out aMatrix); aMatrix = aMatrix ?? new MatrixKit(); return ok; }
        public bool ShowGreeking(out bool aEnable, out float aSize, out Text.GreekingUnits aGreekUnits, out Text.GreekingMode aMode) { var ok = Show("Greeking", out aEnable); Show("Greeking2", out aSize); Show("Greeking3", out aGreekUnits); Show("Greeking4", out aMode); return ok; }
        public bool ShowSizeTolerance(out bool aEnable, out float aSize, out Text.SizeToleranceUnits aToleranceUnits) { var ok = Show("SizeTolerance", out aEnable); Show("SizeTolerance2", out aSize); Show("SizeTolerance3", out aToleranceUnits); return ok; }
        public bool ShowTransform(out Text.Transform aTrans) => Show("Transform", out aTrans);
        public bool ShowRenderer(out Text.Renderer aRend) => Show("Renderer", out aRend);
        public bool ShowPreference(out float aSmaller, out Text.SizeUnits aUnits, out Text.Preference aCutoffUnits, out Text.Preference aLarger) { var ok = Show("Preference", out aSmaller); Show("Preference2", out aUnits); Show("Preference3", out aCutoffUnits); Show("Preference4", out aLarger); return ok; }
        public bool ShowPath(out Vector aPath) => Show("Path", out aPath);
        public bool ShowBackground(out bool aEnable, out string aName) { var ok = Show("Background", out aEnable); Show("BackgroundName", out aName); return ok; }
        public bool ShowBackgroundMargins(out float[] aMargins, out Text.MarginUnits[] aMarginUnits) { var ok = Show("BackgroundMargins", out aMargins); Show("BackgroundMargins2", out aMarginUnits); return ok; }
        public bool ShowBackgroundStyle(out string aName) => Show("BackgroundStyle", out aName);
        public bool ShowUserData(out nint[] aKeys, out byte[][] aData) => ShowUserDataItems(out aKeys, out aData);
    }

    public partial class TransparencyKit
    {
        public bool ShowMethod(out Transparency.Method _transparencyKindType) => Show("Method", out _transparencyKindType);
        public bool ShowAlgorithm(out Transparency.Algorithm _algorithmType) => Show("Algorithm", out _algorithmType);
        public bool ShowDepthPeelingLayers(out uint _depthPeelingLayers) => Show("DepthPeelingLayers", out _depthPeelingLayers);
        public bool ShowDepthPeelingMinimumArea(out float _area, out Transparency.AreaUnits _units) { var ok = Show("DepthPeelingMinimumArea", out _area); Show("DepthPeelingMinimumArea2", out _units); return ok; }
        public bool ShowDepthWriting(out bool _depthWriting) => Show("DepthWriting", out _depthWriting);
    }

    public partial class SegmentKey
    {
        public bool ShowUserDataIndices(out nint[] indices) { indices = node == null ? new nint[0] : node.UserData.Keys.Select(k => (nint)k).ToArray(); return indices.Length > 0; }
        public bool ShowTextureMatrix(out MatrixKit kit) => ShowAttr("TextureMatrix", out kit);
        public bool ShowCulling(out CullingKit kit) => ShowAttr("Culling", out kit);
        public bool ShowCurveAttribute(out CurveAttributeKit kit) => ShowAttr("CurveAttribute", out kit);
        public bool ShowCylinderAttribute(out CylinderAttributeKit kit) => ShowAttr("CylinderAttribute", out kit);
        public bool ShowEdgeAttribute(out EdgeAttributeKit kit) => ShowAttr("EdgeAttribute", out kit);
        public bool ShowLightingAttribute(out LightingAttributeKit kit) => ShowAttr("LightingAttribute", out kit);
        public bool ShowLineAttribute(out LineAttributeKit kit) => ShowAttr("LineAttribute", out kit);
        public bool ShowMarkerAttribute(out MarkerAttributeKit kit) => ShowAttr("MarkerAttribute", out kit);
        public bool ShowNURBSSurfaceAttribute(out NURBSSurfaceAttributeKit kit) => ShowAttr("NURBSSurfaceAttribute", out kit);
        public bool ShowSphereAttribute(out SphereAttributeKit kit) => ShowAttr("SphereAttribute", out kit);
        public bool ShowSubwindow(out SubwindowKit kit) => ShowAttr("Subwindow", out kit);
        public bool ShowTextAttribute(out TextAttributeKit kit) => ShowAttr("TextAttribute", out kit);
        public bool ShowTransparency(out TransparencyKit kit) => ShowAttr("Transparency", out kit);
        public bool ShowVisualEffects(out VisualEffectsKit kit) => ShowAttr("VisualEffects", out kit);
        public bool ShowPerformance(out PerformanceKit kit) => ShowAttr("Performance", out kit);
        public bool ShowDrawingAttribute(out DrawingAttributeKit kit) => ShowAttr("DrawingAttribute", out kit);
        public bool ShowHiddenLineAttribute(out HiddenLineAttributeKit kit) => ShowAttr("HiddenLineAttribute", out kit);
        public bool ShowContourLine(out ContourLineKit kit) => ShowAttr("ContourLine", out kit);
        public bool ShowConditions(out string[] conditions) { if (Empty()) { conditions = new string[0]; return false; } return GetConditionControl().ShowConditions(out conditions); }
        public bool ShowAttributeLock(out AttributeLockKit kit) => ShowAttr("AttributeLock", out kit);
        public bool ShowTransformMask(out TransformMaskKit kit) => ShowAttr("TransformMask", out kit);
        public bool ShowColorInterpolation(out ColorInterpolationKit kit) => ShowAttr("ColorInterpolation", out kit);
        public bool ShowCuttingSectionAttribute(out CuttingSectionAttributeKit kit) => ShowAttr("CuttingSectionAttribute", out kit);
        public bool ShowMaterialPalette(out string name) { name = Attr<string>("MaterialPalette") ?? string.Empty; return name.Length > 0; }
    }

    public partial class WindowKey
    {
        public bool ShowDebugging(out DebuggingKit kit) => ShowAttr("Debugging", out kit);
        public bool ShowPostProcessEffects(out PostProcessEffectsKit kit) => ShowAttr("PostProcessEffects", out kit);
        public bool ShowSelectionOptions(out SelectionOptionsKit kit) => ShowAttr("SelectionOptions", out kit);
        public bool ShowUpdateOptions(out UpdateOptionsKit kit) => ShowAttr("UpdateOptions", out kit);
    }

    public partial class TextKit
    {
        public bool ShowColor(out Material.Type out_type, out RGBAColor out_color, out float out_value) { out_value = 0; var ok = Show("Color", out out_color); out_type = ok ? Material.Type.RGBAColor : Material.Type.None; return ok; }
        public bool ShowAlignment(out Text.Alignment out_alignment, out Text.ReferenceFrame out_frame, out Text.Justification out_justification) { Show("ReferenceFrame", out out_frame); Show("Justification", out out_justification); return Show("Alignment", out out_alignment); }
        public bool ShowRotation(out Text.Rotation out_rotation, out float out_angle) { var ok = Show("Rotation", out out_angle); out_rotation = ok ? Text.Rotation.Rotate : Text.Rotation.None; return ok; }
    }

    public partial class CameraKit
    {
        /// <summary>The projection with its oblique skews (the stand-in's cameras are never skewed).</summary>
        public bool ShowProjection(out Camera.Projection out_type, out float out_oblique_y_skew, out float out_oblique_x_skew) { out_oblique_y_skew = 0; out_oblique_x_skew = 0; return Show("Projection", out out_type); }
    }

    public partial class LineAttributeKit
    {
        public bool ShowPattern(out string out_pattern, out LinePatternOptionsKit out_options) { Show("PatternOptions", out out_options); out_options = (LinePatternOptionsKit)out_options?.Copy() ?? new LinePatternOptionsKit(); return Show("Pattern", out out_pattern); }
    }

    public partial class MaterialKit
    {
        public bool ShowDiffuseColor(out RGBColor out_color) { var ok = Show("Diffuse", out RGBAColor c); out_color = ok ? new RGBColor(c.red, c.green, c.blue) : RGBColor.Invalid(); return ok; }
    }

    public partial struct RGBColor
    {
        /// <summary>The colour that stands for "no colour" (all channels -1).</summary>
        public static RGBColor Invalid() => new RGBColor(-1, -1, -1);
    }

    public partial struct WindowPoint
    {
    }

    /// <summary>The arcball helpers the orbit operators share.</summary>
    public static partial class OperatorUtility
    {
        public enum ProjectedPlane { Plane_XY, Plane_YZ, Plane_XZ }

        /// <summary>
        /// Lifts a window point (x and y from -1 to 1) onto the unit sphere the arcball turns: inside
        /// the unit circle it rises to z = sqrt(1 - x² - y²), outside it is pulled onto the rim.
        /// </summary>
        public static void ScreenToSphereMousePoint(Point in_point, out Vector out_sphere_pos)
        {
            float lengthSquared = in_point.x * in_point.x + in_point.y * in_point.y;
            out_sphere_pos = lengthSquared <= 1
                ? new Vector(in_point.x, in_point.y, (float)Math.Sqrt(1 - lengthSquared))
                : new Vector(in_point.x, in_point.y, 0).Normalize();
        }

        /// <summary>
        /// The share of a rotation about the unit axis that turns about the normal of the plane: the
        /// axis's angle out of the plane over 90 degrees (1 when the axis is the plane's normal, 0 when
        /// it lies in the plane).
        /// </summary>
        public static float CalculateAngleOrbitOnPlane(Vector in_axis, ProjectedPlane in_plane)
        {
            float length = in_axis.Length();
            if (length == 0)
            {
                return 0;
            }

            float normalComponent = in_plane == ProjectedPlane.Plane_YZ ? in_axis.x : in_plane == ProjectedPlane.Plane_XZ ? in_axis.y : in_axis.z;
            double angleOutOfPlane = Math.Asin(Math.Min(1.0, Math.Abs(normalComponent) / length));
            return (float)(angleOutOfPlane / (Math.PI / 2));
        }
    }

    /// <summary>Raised after a view's camera was changed directly (not through an operator).</summary>
    public partial class CameraChangedEvent : Event
    {
        public CameraChangedEvent(View in_view) { }
    }

    public partial class Event
    {
        private readonly ulong created = (ulong)Environment.TickCount;

        /// <summary>When the event happened, in milliseconds (an input event keeps its own stamp).</summary>
        public ulong GetTimeStamp() => this is InputEvent input ? input.TimeStamp : created;
    }

    public partial class SelectabilityControl
    {
        public SelectabilityControl SetMarkers(bool in_state) => SetMarkers(in_state ? Selectability.Value.On : Selectability.Value.Off);
        public SelectabilityControl UnsetMarkers() => Unset("Markers");
    }

    public partial struct PixelPoint
    {
        public PixelPoint(Point in_point) : this(in_point.x, in_point.y, in_point.z) { }
    }

    public static partial class Search
    {
        /// <summary>The search types a key of the given kind is found under.</summary>
        internal static Type[] TypesOf(HPS.Type in_kind) => kinds.Where(kv => kv.Value == in_kind).Select(kv => kv.Key).ToArray();
    }

    public partial class SearchResultsIterator
    {
        public Search.Type[] GetResultTypes() => Search.TypesOf(GetItem().Type());
    }

    public partial class SelectionControl
    {
        /// <summary>Selects what lies in a window-space rectangle (the stand-in's renderer hits nothing).</summary>
        public ulong SelectByArea(Rectangle in_area, SelectionOptionsKit in_options, out SelectionResults out_results) { out_results = new SelectionResults(); return 0; }
    }

    public partial class WindowInfoControl
    {
    }

    /// <summary>
    /// Stand-in for the Sprocket scene tree: a tree of items over the stand-in's segment tree, each item
    /// adding its children (subsegments, includes, geometry) through AddChild when it is expanded.
    /// </summary>
    public partial class SceneTree : IDisposable
    {
        public enum ItemType
        {
            None, GenericMask, Segment, SEGMENT_KEY, MODEL_REFERENCE, STYLE_OR_INCLUDE_KEY, CUTTING_SECTION_KEY, SHELL_KEY, MESH_KEY,
            GRID_KEY, NUBRS_SURFACE_KEY, CYLINDER_KEY, SPHERE_KEY, POLYGON_KEY, CIRCLE_KEY, CIRCULAR_WEDGE_KEY, ELLIPSE_KEY, LINE_KEY,
            NURBS_CURVE_KEY, CIRCULAR_ARC_KEY, ELLIPTICAL_ARC_KEY, INFINITE_LINE_KEY, RAY_KEY, MARKER_KEY, TEXT_KEY, DISTANT_LIGHT_KEY,
            SPOTLIGHT_KEY, ATTRIBUTE_LOCK_KEY, BOUNDING_KEY, CAMERA_KEY, COLOR_INTERPOLATION_KEY, CONDITIONS_KEY, CONTOUR_LINE_KEY,
            CULLING_KEY, CURVE_ATTRIBUTE_KEY, CUTTING_SECTION_ATTRIBUTE_KEY, CYLINDER_ATTRIBUTE_KEY, DRAWING_ATTRIBUTE_KEY,
            EDGE_ATTRIBUTE_KEY, HIDDEN_LINE_ATTRIBUTE_KEY, LIGHTING_ATTRIBUTE_KEY, LINE_ATTRIBUTE_KEY, MARKER_ATTRIBUTE_KEY,
            MATERIAL_MAPPING_KEY, MATERIAL_PALETTE_KEY, MODELLING_MATRIX_KEY, PERFORMANCE_KEY, SELECTABILITY_KEY, SPHERE_ATTRIBUTE_KEY,
            SUBWINDOW_KEY, SURFACE_ATTRIBUTE_KEY, TEXT_ATTRIBUTE_KEY, TEXTURE_MATRIX_KEY, TRANSFORM_MASK_KEY, TRANSPARENCY_KEY,
            USER_DATA_KEY, VISIBILITY_KEY, VISUAL_EFFECTS_KEY, DEBUGGING_KEY, POST_PROCESS_EFFECTS_KEY, SELECTION_OPTIONS_KEY,
            UPDATE_OPTIONS_KEY, MATERIAL_PALETTE_DEFINITION, LINE_PATTERN_DEFINITION, GLYPH_DEFINITION, TEXTURE_DEFINITION,
            CUBE_MAP_DEFINITION, LEGACY_SHADER_DEFINITION, IMAGE_DEFINITION
        }

        public SceneTree(Canvas in_canvas) { }

        public void SetRoot(SceneTreeItem in_root) { }

        public virtual void Flush() { }

        public void Dispose() { }
    }

    public partial class SceneTreeItem : IDisposable
    {
        private static readonly Dictionary<Type, SceneTree.ItemType> geometryTypes = new Dictionary<Type, SceneTree.ItemType>
        {
            { HPS.Type.SegmentKey, SceneTree.ItemType.SEGMENT_KEY }, { HPS.Type.IncludeKey, SceneTree.ItemType.STYLE_OR_INCLUDE_KEY },
            { HPS.Type.StyleKey, SceneTree.ItemType.STYLE_OR_INCLUDE_KEY }, { HPS.Type.ReferenceKey, SceneTree.ItemType.MODEL_REFERENCE },
            { HPS.Type.ShellKey, SceneTree.ItemType.SHELL_KEY }, { HPS.Type.MeshKey, SceneTree.ItemType.MESH_KEY },
            { HPS.Type.LineKey, SceneTree.ItemType.LINE_KEY }, { HPS.Type.InfiniteLineKey, SceneTree.ItemType.INFINITE_LINE_KEY },
            { HPS.Type.PolygonKey, SceneTree.ItemType.POLYGON_KEY }, { HPS.Type.TextKey, SceneTree.ItemType.TEXT_KEY },
            { HPS.Type.MarkerKey, SceneTree.ItemType.MARKER_KEY }, { HPS.Type.CircleKey, SceneTree.ItemType.CIRCLE_KEY },
            { HPS.Type.CircularArcKey, SceneTree.ItemType.CIRCULAR_ARC_KEY }, { HPS.Type.CircularWedgeKey, SceneTree.ItemType.CIRCULAR_WEDGE_KEY },
            { HPS.Type.EllipseKey, SceneTree.ItemType.ELLIPSE_KEY }, { HPS.Type.EllipticalArcKey, SceneTree.ItemType.ELLIPTICAL_ARC_KEY },
            { HPS.Type.NURBSCurveKey, SceneTree.ItemType.NURBS_CURVE_KEY }, { HPS.Type.NURBSSurfaceKey, SceneTree.ItemType.NUBRS_SURFACE_KEY },
            { HPS.Type.SphereKey, SceneTree.ItemType.SPHERE_KEY }, { HPS.Type.CylinderKey, SceneTree.ItemType.CYLINDER_KEY },
            { HPS.Type.GridKey, SceneTree.ItemType.GRID_KEY }, { HPS.Type.CuttingSectionKey, SceneTree.ItemType.CUTTING_SECTION_KEY },
            { HPS.Type.DistantLightKey, SceneTree.ItemType.DISTANT_LIGHT_KEY }, { HPS.Type.SpotlightKey, SceneTree.ItemType.SPOTLIGHT_KEY },
        };

        private readonly SceneTree tree;
        private readonly Key key;
        private readonly SceneTree.ItemType type;
        private readonly string title;
        private bool highlighted;

        public SceneTreeItem(SceneTree in_tree, Model in_model) : this(in_tree, in_model.GetSegmentKey(), SceneTree.ItemType.SEGMENT_KEY, in_model.GetName()) { }
        public SceneTreeItem(SceneTree in_tree, View in_view) : this(in_tree, in_view.GetSegmentKey(), SceneTree.ItemType.SEGMENT_KEY, in_view.GetName()) { }
        public SceneTreeItem(SceneTree in_tree, Layout in_layout) : this(in_tree, in_layout.GetSegmentKey(), SceneTree.ItemType.SEGMENT_KEY, in_layout.GetName()) { }
        public SceneTreeItem(SceneTree in_tree, Canvas in_canvas) : this(in_tree, in_canvas.GetWindowKey(), SceneTree.ItemType.SEGMENT_KEY, in_canvas.GetName()) { }

        public SceneTreeItem(SceneTree in_tree, Key in_key, SceneTree.ItemType in_type, string in_title)
        {
            tree = in_tree;
            key = in_key;
            type = in_type;
            title = in_title ?? string.Empty;
        }

        public string GetTitle() => title.Length > 0 ? title : key?.node?.Name ?? string.Empty;
        public Key GetKey() => key ?? new Key();
        public SceneTree.ItemType GetItemType() => type;
        public bool IsHighlighted() => highlighted;
        public void Highlight() { highlighted = true; }
        public void Unhighlight() { highlighted = false; }

        /// <summary>A segment (or the segment a reference or include points at) has children when it holds any node.</summary>
        public bool HasChildren() => Children().Any();

        public virtual SceneTreeItem AddChild(Key in_key, SceneTree.ItemType in_type, string in_title) => new SceneTreeItem(tree, in_key, in_type, in_title);

        public virtual void OnExpand() { }
        public virtual void OnCollapse() { }

        public void Expand()
        {
            foreach (var child in Children().ToList())
            {
                var childType = geometryTypes.TryGetValue(child.Kind, out var t) ? t : SceneTree.ItemType.SEGMENT_KEY;
                AddChild(new Key(child), childType, child.Name.Length > 0 ? child.Name : child.Kind.ToString());
            }
            OnExpand();
        }

        public void Collapse()
        {
            OnCollapse();
        }

        private IEnumerable<Node> Children()
        {
            var node = key?.node;
            if (node == null || node.Deleted) return Enumerable.Empty<Node>();
            if (type != SceneTree.ItemType.SEGMENT_KEY && type != SceneTree.ItemType.MODEL_REFERENCE) return Enumerable.Empty<Node>();
            if (node.Kind == HPS.Type.ReferenceKey && node.Target != null) node = node.Target;
            return node.Children.Where(c => !c.Deleted);
        }

        public void Dispose() { }
    }
}
