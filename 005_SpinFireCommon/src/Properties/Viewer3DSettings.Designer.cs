namespace SpinFire.Common.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    public sealed class Viewer3DSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Viewer3DSettings defaultInstance = ((Viewer3DSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Viewer3DSettings())));
        
        public static Viewer3DSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether auto zoom fit on import is enabled.")]
        public bool AutoZoomFitEnabled {
            get {
                return ((bool)(this["AutoZoomFitEnabled"]));
            }
            set {
                this["AutoZoomFitEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether double clicking the scene to zoom fit is enabled.")]
        public bool DoubleClickZoomFitEnabled {
            get {
                return ((bool)(this["DoubleClickZoomFitEnabled"]));
            }
            set {
                this["DoubleClickZoomFitEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to show vertices during selection.")]
        public bool VerticesVisible {
            get {
                return ((bool)(this["VerticesVisible"]));
            }
            set {
                this["VerticesVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether 3D spinning is enabled.")]
        public bool AutoSpin3DEnabled {
            get {
                return ((bool)(this["AutoSpin3DEnabled"]));
            }
            set {
                this["AutoSpin3DEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the gradient background is enabled.")]
        public bool GradientBackgroundEnabled {
            get {
                return ((bool)(this["GradientBackgroundEnabled"]));
            }
            set {
                this["GradientBackgroundEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the animation speed.")]
        public int AnimationSpeed {
            get {
                return ((int)(this["AnimationSpeed"]));
            }
            set {
                this["AnimationSpeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the rulers are displayed.")]
        public bool DisplayRulers {
            get {
                return ((bool)(this["DisplayRulers"]));
            }
            set {
                this["DisplayRulers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the grid is displayed.")]
        public bool DisplayGrid {
            get {
                return ((bool)(this["DisplayGrid"]));
            }
            set {
                this["DisplayGrid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to display cursor coordinates in 2D.")]
        public bool DisplayCursorCoordinatesIn2D {
            get {
                return ((bool)(this["DisplayCursorCoordinatesIn2D"]));
            }
            set {
                this["DisplayCursorCoordinatesIn2D"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Third")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the angle projection.")]
        public string AngleProjection {
            get {
                return ((string)(this["AngleProjection"]));
            }
            set {
                this["AngleProjection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the markup default decimal places.")]
        public int DecimalPlaces {
            get {
                return ((int)(this["DecimalPlaces"]));
            }
            set {
                this["DecimalPlaces"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Millimeters")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the length measurements markup default units.")]
        public string LengthUnit {
            get {
                return ((string)(this["LengthUnit"]));
            }
            set {
                this["LengthUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the performance mode.")]
        public string PerformanceMode {
            get {
                return ((string)(this["PerformanceMode"]));
            }
            set {
                this["PerformanceMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF334C99")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the default markup labels background color.")]
        public global::System.Windows.Media.Color LabelsBackgroundColor {
            get {
                return ((global::System.Windows.Media.Color)(this["LabelsBackgroundColor"]));
            }
            set {
                this["LabelsBackgroundColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF006198")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the background color.")]
        public global::System.Windows.Media.Color BackgroundColor {
            get {
                return ((global::System.Windows.Media.Color)(this["BackgroundColor"]));
            }
            set {
                this["BackgroundColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFFFF")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the default markup labels text color.")]
        public global::System.Windows.Media.Color LabelsTextColor {
            get {
                return ((global::System.Windows.Media.Color)(this["LabelsTextColor"]));
            }
            set {
                this["LabelsTextColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Microsoft Sans Serif, 12pt")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the default markup labels text font.")]
        public string LabelsTextFont {
            get {
                return ((string)(this["LabelsTextFont"]));
            }
            set {
                this["LabelsTextFont"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFF00")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the highlight color option.")]
        public global::System.Windows.Media.Color HighlightColorOption {
            get {
                return ((global::System.Windows.Media.Color)(this["HighlightColorOption"]));
            }
            set {
                this["HighlightColorOption"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to deactivate the ligthing color interpolation.")]
        public bool TrueColorMode {
            get {
                return ((bool)(this["TrueColorMode"]));
            }
            set {
                this["TrueColorMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the bloom effect is enabled.")]
        public bool BloomEnabled {
            get {
                return ((bool)(this["BloomEnabled"]));
            }
            set {
                this["BloomEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a multiplier on the default contribution of bloom. Higher values mean tha" +
            "t bloom will make a stronger contribution. Valid range is [0,10].")]
        public float BloomStrength {
            get {
                return ((float)(this["BloomStrength"]));
            }
            set {
                this["BloomStrength"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the number of blur passes to perform on the output. Higher values mean th" +
            "at bloom will affect a wider area and look smoother. Valid range is [1,8].")]
        public uint BloomBlur {
            get {
                return ((uint)(this["BloomBlur"]));
            }
            set {
                this["BloomBlur"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Radial")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the shape of the bloom effect.")]
        public string BloomShape {
            get {
                return ((string)(this["BloomShape"]));
            }
            set {
                this["BloomShape"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SmoothShaded")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the render mode.")]
        public string RenderMode {
            get {
                return ((string)(this["RenderMode"]));
            }
            set {
                this["RenderMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the viewer graphics driver.")]
        public string GraphicsDriver {
            get {
                return ((string)(this["GraphicsDriver"]));
            }
            set {
                this["GraphicsDriver"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF000000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the edge color.")]
        public global::System.Windows.Media.Color EdgeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["EdgeColor"]));
            }
            set {
                this["EdgeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the selectable point color.")]
        public global::System.Windows.Media.Color SelectablePointColor {
            get {
                return ((global::System.Windows.Media.Color)(this["SelectablePointColor"]));
            }
            set {
                this["SelectablePointColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the section cut profile edge color.")]
        public global::System.Windows.Media.Color ProfileEdgeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["ProfileEdgeColor"]));
            }
            set {
                this["ProfileEdgeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF8800")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the section cut profile face color.")]
        public global::System.Windows.Media.Color ProfileFaceColor {
            get {
                return ((global::System.Windows.Media.Color)(this["ProfileFaceColor"]));
            }
            set {
                this["ProfileFaceColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Degrees")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the angular measurements markup default units.")]
        public string AngularUnit {
            get {
                return ((string)(this["AngularUnit"]));
            }
            set {
                this["AngularUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFFFF")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the grid line color.")]
        public global::System.Windows.Media.Color GridLineColor {
            get {
                return ((global::System.Windows.Media.Color)(this["GridLineColor"]));
            }
            set {
                this["GridLineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF000000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the markup line color.")]
        public global::System.Windows.Media.Color MarkupLineColor {
            get {
                return ((global::System.Windows.Media.Color)(this["MarkupLineColor"]));
            }
            set {
                this["MarkupLineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the markup arrow color.")]
        public global::System.Windows.Media.Color MarkupArrowColor {
            get {
                return ((global::System.Windows.Media.Color)(this["MarkupArrowColor"]));
            }
            set {
                this["MarkupArrowColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF00FF00")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the highlighted edge color.")]
        public global::System.Windows.Media.Color HighlightedEdgeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["HighlightedEdgeColor"]));
            }
            set {
                this["HighlightedEdgeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFF00")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the selected edge color.")]
        public global::System.Windows.Media.Color SelectedEdgeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["SelectedEdgeColor"]));
            }
            set {
                this["SelectedEdgeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("20")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the maximum frame rate for the Canvas in number of frames per second.")]
        public int FrameRate {
            get {
                return ((int)(this["FrameRate"]));
            }
            set {
                this["FrameRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Perspective")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the camera projection.")]
        public string CameraProjection {
            get {
                return ((string)(this["CameraProjection"]));
            }
            set {
                this["CameraProjection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the simple shadow effect is enabled.")]
        public bool SimpleShadowEnabled {
            get {
                return ((bool)(this["SimpleShadowEnabled"]));
            }
            set {
                this["SimpleShadowEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("256")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the width and height of the simple shadow. Valid range is [32, 1024].")]
        public uint SimpleShadowResolution {
            get {
                return ((uint)(this["SimpleShadowResolution"]));
            }
            set {
                this["SimpleShadowResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the level of blurring (softening) that is applied to the shadow.")]
        public uint SimpleShadowBlurring {
            get {
                return ((uint)(this["SimpleShadowBlurring"]));
            }
            set {
                this["SimpleShadowBlurring"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether any segment-level transparency setting shoul" +
            "d be ignored when rendering the simple shadow.")]
        public bool SimpleShadowIgnoreTransparency {
            get {
                return ((bool)(this["SimpleShadowIgnoreTransparency"]));
            }
            set {
                this["SimpleShadowIgnoreTransparency"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the shadow map effect is enabled.")]
        public bool ShadowMapEnabled {
            get {
                return ((bool)(this["ShadowMapEnabled"]));
            }
            set {
                this["ShadowMapEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the shadow map samples.")]
        public uint ShadowMapSamples {
            get {
                return ((uint)(this["ShadowMapSamples"]));
            }
            set {
                this["ShadowMapSamples"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the shadow map resolution.")]
        public uint ShadowMapResolution {
            get {
                return ((uint)(this["ShadowMapResolution"]));
            }
            set {
                this["ShadowMapResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether take into account the view frustum when gene" +
            "rating shadow maps. This results in significantly better visual quality, but at" +
            " the cost of not being able to reuse shadow maps from previous frames, even if " +
            "the lighting is constant with respect to the scene.")]
        public bool ShadowMapViewDependence {
            get {
                return ((bool)(this["ShadowMapViewDependence"]));
            }
            set {
                this["ShadowMapViewDependence"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether anti-aliasing is enabled.")]
        public bool AntiAliasing {
            get {
                return ((bool)(this["AntiAliasing"]));
            }
            set {
                this["AntiAliasing"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ANSI")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the selected color palette.")]
        public string SelectedColorPalette {
            get {
                return ((string)(this["SelectedColorPalette"]));
            }
            set {
                this["SelectedColorPalette"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the selected material.")]
        public string SelectedMaterial {
            get {
                return ((string)(this["SelectedMaterial"]));
            }
            set {
                this["SelectedMaterial"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Kilograms")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the weight measurement markup default units.")]
        public string WeightUnit {
            get {
                return ((string)(this["WeightUnit"]));
            }
            set {
                this["WeightUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to enable stochastic sampling of shadow ma" +
            "ps. This should reduce aliasing in the shadow map.")]
        public bool ShadowMapJitter {
            get {
                return ((bool)(this["ShadowMapJitter"]));
            }
            set {
                this["ShadowMapJitter"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the ambient occlusion strength.")]
        public float AmbientOcclusionStrength {
            get {
                return ((float)(this["AmbientOcclusionStrength"]));
            }
            set {
                this["AmbientOcclusionStrength"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Nicest")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the ambient occlusion quality.")]
        public string AmbientOcclusionQuality {
            get {
                return ((string)(this["AmbientOcclusionQuality"]));
            }
            set {
                this["AmbientOcclusionQuality"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the simple reflection effect is enabled.")]
        public bool SimpleReflectionEnabled {
            get {
                return ((bool)(this["SimpleReflectionEnabled"]));
            }
            set {
                this["SimpleReflectionEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Get or sets an alpha value that sets the transparency level of the reflection plane" +
            ".")]
        public double SimpleReflectionOpacity {
            get {
                return ((double)(this["SimpleReflectionOpacity"]));
            }
            set {
                this["SimpleReflectionOpacity"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the level of blurring (softening) that is applied to the shadow.")]
        public uint SimpleReflectionBlurring {
            get {
                return ((uint)(this["SimpleReflectionBlurring"]));
            }
            set {
                this["SimpleReflectionBlurring"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the reflection plane should fade as it moves" +
            " away from the camera.")]
        public bool SimpleReflectionFading {
            get {
                return ((bool)(this["SimpleReflectionFading"]));
            }
            set {
                this["SimpleReflectionFading"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the orthogonal distance (in world space) from the reflection plane tha" +
            "t the model begins to fade.")]
        public double SimpleReflectionAttenuationNearDistance {
            get {
                return ((double)(this["SimpleReflectionAttenuationNearDistance"]));
            }
            set {
                this["SimpleReflectionAttenuationNearDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the orthogonal distance (in world space) from the reflection plane tha" +
            "t the model is not visible.")]
        public double SimpleReflectionAttenuationFarDistance {
            get {
                return ((double)(this["SimpleReflectionAttenuationFarDistance"]));
            }
            set {
                this["SimpleReflectionAttenuationFarDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to verify volume calculation.")]
        public bool VerifyVolume {
            get {
                return ((bool)(this["VerifyVolume"]));
            }
            set {
                this["VerifyVolume"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the axis triad is displayed.")]
        public bool DisplayAxisTriad {
            get {
                return ((bool)(this["DisplayAxisTriad"]));
            }
            set {
                this["DisplayAxisTriad"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BottomLeft")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the axis triad location.")]
        public string AxisTriadLocation {
            get {
                return ((string)(this["AxisTriadLocation"]));
            }
            set {
                this["AxisTriadLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the navigation cube is displayed.")]
        public bool DisplayNavigationCube {
            get {
                return ((bool)(this["DisplayNavigationCube"]));
            }
            set {
                this["DisplayNavigationCube"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TopRight")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the navigation cube location.")]
        public string NavigationCubeLocation {
            get {
                return ((string)(this["NavigationCubeLocation"]));
            }
            set {
                this["NavigationCubeLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the point size.")]
        public int PointSize {
            get {
                return ((int)(this["PointSize"]));
            }
            set {
                this["PointSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SolidCircle")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the point glyph.")]
        public string PointGlyph {
            get {
                return ((string)(this["PointGlyph"]));
            }
            set {
                this["PointGlyph"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF000000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the point color.")]
        public global::System.Windows.Media.Color PointColor {
            get {
                return ((global::System.Windows.Media.Color)(this["PointColor"]));
            }
            set {
                this["PointColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether frame rate is enabled.")]
        public bool FrameRateEnabled {
            get {
                return ((bool)(this["FrameRateEnabled"]));
            }
            set {
                this["FrameRateEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Part")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the selection mode.")]
        public string SelectionMode {
            get {
                return ((string)(this["SelectionMode"]));
            }
            set {
                this["SelectionMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the model compare added color.")]
        public global::System.Windows.Media.Color ModelCompareAddedColor {
            get {
                return ((global::System.Windows.Media.Color)(this["ModelCompareAddedColor"]));
            }
            set {
                this["ModelCompareAddedColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF808080")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the model compare unchanged color.")]
        public global::System.Windows.Media.Color ModelCompareUnchangedColor {
            get {
                return ((global::System.Windows.Media.Color)(this["ModelCompareUnchangedColor"]));
            }
            set {
                this["ModelCompareUnchangedColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF008000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the model compare removed color.")]
        public global::System.Windows.Media.Color ModelCompareRemovedColor {
            get {
                return ((global::System.Windows.Media.Color)(this["ModelCompareRemovedColor"]));
            }
            set {
                this["ModelCompareRemovedColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether culling is enabled.")]
        public bool CullingEnabled {
            get {
                return ((bool)(this["CullingEnabled"]));
            }
            set {
                this["CullingEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether section cut profile edges and faces are en" +
            "abled.")]
        public bool ProfileEdgesAndFacesOnSectionCutEnabled {
            get {
                return ((bool)(this["ProfileEdgesAndFacesOnSectionCutEnabled"]));
            }
            set {
                this["ProfileEdgesAndFacesOnSectionCutEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value for the culling.")]
        public uint CullingLevel {
            get {
                return ((uint)(this["CullingLevel"]));
            }
            set {
                this["CullingLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether depth peeling layers is enabled.")]
        public bool DepthPeelingEnabled {
            get {
                return ((bool)(this["DepthPeelingEnabled"]));
            }
            set {
                this["DepthPeelingEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the number of layers to use when performing depth peeling.")]
        public uint DepthPeelingLayers {
            get {
                return ((uint)(this["DepthPeelingLayers"]));
            }
            set {
                this["DepthPeelingLayers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Draft Angle lower color.")]
        public global::System.Windows.Media.Color DraftAngleLowerColor {
            get {
                return ((global::System.Windows.Media.Color)(this["DraftAngleLowerColor"]));
            }
            set {
                this["DraftAngleLowerColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFEE82EE")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Draft Angle lower middle color.")]
        public global::System.Windows.Media.Color DraftAngleLowerMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["DraftAngleLowerMiddleColor"]));
            }
            set {
                this["DraftAngleLowerMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF008000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Draft Angle middle color.")]
        public global::System.Windows.Media.Color DraftAngleMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["DraftAngleMiddleColor"]));
            }
            set {
                this["DraftAngleMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFF00")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Draft Angle upper middle color.")]
        public global::System.Windows.Media.Color DraftAngleUpperMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["DraftAngleUpperMiddleColor"]));
            }
            set {
                this["DraftAngleUpperMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF0000FF")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Draft Angle upper color.")]
        public global::System.Windows.Media.Color DraftAngleUpperColor {
            get {
                return ((global::System.Windows.Media.Color)(this["DraftAngleUpperColor"]));
            }
            set {
                this["DraftAngleUpperColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFA9A9A9")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Draft Angle lower out of range color.")]
        public global::System.Windows.Media.Color DraftAngleLowerOutOfRangeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["DraftAngleLowerOutOfRangeColor"]));
            }
            set {
                this["DraftAngleLowerOutOfRangeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFA500")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Draft Angle upper out of range color.")]
        public global::System.Windows.Media.Color DraftAngleUpperOutOfRangeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["DraftAngleUpperOutOfRangeColor"]));
            }
            set {
                this["DraftAngleUpperOutOfRangeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Wall Thickness lower color.")]
        public global::System.Windows.Media.Color WallThicknessLowerColor {
            get {
                return ((global::System.Windows.Media.Color)(this["WallThicknessLowerColor"]));
            }
            set {
                this["WallThicknessLowerColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFEE82EE")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Wall Thickness lower middle color.")]
        public global::System.Windows.Media.Color WallThicknessLowerMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["WallThicknessLowerMiddleColor"]));
            }
            set {
                this["WallThicknessLowerMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF008000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Wall Thickness middle color.")]
        public global::System.Windows.Media.Color WallThicknessMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["WallThicknessMiddleColor"]));
            }
            set {
                this["WallThicknessMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFF00")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Wall Thickness upper middle color.")]
        public global::System.Windows.Media.Color WallThicknessUpperMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["WallThicknessUpperMiddleColor"]));
            }
            set {
                this["WallThicknessUpperMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF0000FF")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Wall Thickness upper color.")]
        public global::System.Windows.Media.Color WallThicknessUpperColor {
            get {
                return ((global::System.Windows.Media.Color)(this["WallThicknessUpperColor"]));
            }
            set {
                this["WallThicknessUpperColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFA9A9A9")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Wall Thickness lower out of range color.")]
        public global::System.Windows.Media.Color WallThicknessLowerOutOfRangeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["WallThicknessLowerOutOfRangeColor"]));
            }
            set {
                this["WallThicknessLowerOutOfRangeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFA500")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Wall Thickness upper out of range color.")]
        public global::System.Windows.Media.Color WallThicknessUpperOutOfRangeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["WallThicknessUpperOutOfRangeColor"]));
            }
            set {
                this["WallThicknessUpperOutOfRangeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Curvature lower color.")]
        public global::System.Windows.Media.Color CurvatureLowerColor {
            get {
                return ((global::System.Windows.Media.Color)(this["CurvatureLowerColor"]));
            }
            set {
                this["CurvatureLowerColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFEE82EE")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Curvature lower middle color.")]
        public global::System.Windows.Media.Color CurvatureLowerMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["CurvatureLowerMiddleColor"]));
            }
            set {
                this["CurvatureLowerMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF008000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Curvature middle color.")]
        public global::System.Windows.Media.Color CurvatureMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["CurvatureMiddleColor"]));
            }
            set {
                this["CurvatureMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFF00")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Curvature upper middle color.")]
        public global::System.Windows.Media.Color CurvatureUpperMiddleColor {
            get {
                return ((global::System.Windows.Media.Color)(this["CurvatureUpperMiddleColor"]));
            }
            set {
                this["CurvatureUpperMiddleColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF0000FF")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Curvature upper color.")]
        public global::System.Windows.Media.Color CurvatureUpperColor {
            get {
                return ((global::System.Windows.Media.Color)(this["CurvatureUpperColor"]));
            }
            set {
                this["CurvatureUpperColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFA9A9A9")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Curvature lower out of range color.")]
        public global::System.Windows.Media.Color CurvatureLowerOutOfRangeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["CurvatureLowerOutOfRangeColor"]));
            }
            set {
                this["CurvatureLowerOutOfRangeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFA500")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Curvature upper out of range color.")]
        public global::System.Windows.Media.Color CurvatureUpperOutOfRangeColor {
            get {
                return ((global::System.Windows.Media.Color)(this["CurvatureUpperOutOfRangeColor"]));
            }
            set {
                this["CurvatureUpperOutOfRangeColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the scale bar is displayed.")]
        public bool DisplayScaleBar {
            get {
                return ((bool)(this["DisplayScaleBar"]));
            }
            set {
                this["DisplayScaleBar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BottomRight")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the scale bar location.")]
        public string ScaleBarLocation {
            get {
                return ((string)(this["ScaleBarLocation"]));
            }
            set {
                this["ScaleBarLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Millimeters")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the grid/ruler unit.")]
        public string GridRulerUnit {
            get {
                return ((string)(this["GridRulerUnit"]));
            }
            set {
                this["GridRulerUnit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFF0F0F0")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the ruler background color.")]
        public global::System.Windows.Media.Color RulerBackgroundColor {
            get {
                return ((global::System.Windows.Media.Color)(this["RulerBackgroundColor"]));
            }
            set {
                this["RulerBackgroundColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF000000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the ruler text color.")]
        public global::System.Windows.Media.Color RulerTextColor {
            get {
                return ((global::System.Windows.Media.Color)(this["RulerTextColor"]));
            }
            set {
                this["RulerTextColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF00FF00")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Rule-based Coloring match color.")]
        public global::System.Windows.Media.Color RuleBasedMatchColor {
            get {
                return ((global::System.Windows.Media.Color)(this["RuleBasedMatchColor"]));
            }
            set {
                this["RuleBasedMatchColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFF0000")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Rule-based Coloring no match color.")]
        public global::System.Windows.Media.Color RuleBasedNoMatchColor {
            get {
                return ((global::System.Windows.Media.Color)(this["RuleBasedNoMatchColor"]));
            }
            set {
                this["RuleBasedNoMatchColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FF808080")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the Rule-based Coloring not available color.")]
        public global::System.Windows.Media.Color RuleBasedNotAvailableColor {
            get {
                return ((global::System.Windows.Media.Color)(this["RuleBasedNotAvailableColor"]));
            }
            set {
                this["RuleBasedNotAvailableColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the unlocked option names.")]
        public string UnlockedOptionNames {
            get {
                return ((string)(this["UnlockedOptionNames"]));
            }
            set {
                this["UnlockedOptionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the locked option names.")]
        public string LockedOptionNames {
            get {
                return ((string)(this["LockedOptionNames"]));
            }
            set {
                this["LockedOptionNames"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to ignore .ACT3D and .3D background color an" +
            "d gradient values.")]
        public bool IgnoreACT3DAnd3DBackgroundColorAndGradient {
            get {
                return ((bool)(this["IgnoreACT3DAnd3DBackgroundColorAndGradient"]));
            }
            set {
                this["IgnoreACT3DAnd3DBackgroundColorAndGradient"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the name of the attribute to display as additional column in the asse" +
            "mbly tree.")]
        public string DisplayTreeAttributeName {
            get {
                return ((string)(this["DisplayTreeAttributeName"]));
            }
            set {
                this["DisplayTreeAttributeName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the measurement information panel should " +
            "be shown.")]
        public bool ShowMeasurementInformationPanel {
            get {
                return ((bool)(this["ShowMeasurementInformationPanel"]));
            }
            set {
                this["ShowMeasurementInformationPanel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the note information panel should be show" +
            "n.")]
        public bool ShowNoteInformationPanel {
            get {
                return ((bool)(this["ShowNoteInformationPanel"]));
            }
            set {
                this["ShowNoteInformationPanel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the lock tool option is enabled.")]
        public bool IsLockToolEnabled {
            get {
                return ((bool)(this["IsLockToolEnabled"]));
            }
            set {
                this["IsLockToolEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the selected 3D packing container.")]
        public string Selected3DPackingContainer {
            get {
                return ((string)(this["Selected3DPackingContainer"]));
            }
            set {
                this["Selected3DPackingContainer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the anti-aliasing sample level.")]
        public uint AntiAliasingLevel {
            get {
                return ((uint)(this["AntiAliasingLevel"]));
            }
            set {
                this["AntiAliasingLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the animation between views is enabled.")]
        public bool AnimationEnabled {
            get {
                return ((bool)(this["AnimationEnabled"]));
            }
            set {
                this["AnimationEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to generate  missing edges for PRC and STL.")]
        public bool GenerateMissingEdgesForPRCandSTL {
            get {
                return ((bool)(this["GenerateMissingEdgesForPRCandSTL"]));
            }
            set {
                this["GenerateMissingEdgesForPRCandSTL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to enable backface сulling.")]
        public bool BackfaceCulling {
            get {
                return ((bool)(this["BackfaceCulling"]));
            }
            set {
                this["BackfaceCulling"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets the polyline thickness.")]
        public int PolylineThickness {
            get {
                return ((int)(this["PolylineThickness"]));
            }
            set {
                this["PolylineThickness"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the ribbon is toggled on.")]
        public bool ToggleRibbon {
            get {
                return ((bool)(this["ToggleRibbon"]));
            }
            set {
                this["ToggleRibbon"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether legacy point selection on tessellation is " +
            "enabled.")]
        public bool LegacyPointSelectionEnabled {
            get {
                return ((bool)(this["LegacyPointSelectionEnabled"]));
            }
            set {
                this["LegacyPointSelectionEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether the tessellation should be compressed.")]
        public bool TessellationCompression {
            get {
                return ((bool)(this["TessellationCompression"]));
            }
            set {
                this["TessellationCompression"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to include B-rep.")]
        public bool IncludeBRep {
            get {
                return ((bool)(this["IncludeBRep"]));
            }
            set {
                this["IncludeBRep"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::SpinFire.Common.Utilities.CommonSettingsProvider))]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.SettingsDescriptionAttribute("Gets or sets a value indicating whether to save 3D preview.")]
        public bool SavePreview3D {
            get {
                return ((bool)(this["SavePreview3D"]));
            }
            set {
                this["SavePreview3D"] = value;
            }
        }
    }
}
