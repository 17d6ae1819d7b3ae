/*
 * Turns the settings of an HPS TextKit into entries for a dynamic property list. These cover
 * priority, position, the text string, color, modelling matrix, the text attributes, background,
 * region and user data. The constructor queries the kit through each Show method. For every
 * attribute the kit reports as set, it stores the values in fields and adds PropertySpec entries
 * grouped by category. OnGetValue later answers each read by mapping category and name back to
 * those fields. Compound values such as points, colors, matrices, vectors and user data are
 * wrapped in their own property objects, and the kit itself is not kept.
 */
using HPS;
using System;
using System.ComponentModel;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    /// <summary>
    /// Fills the Properties collection inherited from DynamicProperty and serves values for it
    /// through the GetValue event.
    /// </summary>
    public class TextKitProperty : DynamicProperty
    {
        /// <summary>
        /// Value-typed fields start at their defaults (0, false, or an enum's zero member), and
        /// reference fields start at null. A field keeps its default whenever its Show call returns
        /// false, and then no entry refers to it.
        /// </summary>
        int segment_TextKitPriority = new int();
        /// <summary>
        /// Set to a PointProperty wrapping the kit's position only when ShowPosition succeeds.
        /// </summary>
        PointProperty segment_TextKitPosition = null;
        string segment_TextKitString = null;
        Material.Type segment_TextKitColorType = new Material.Type();
        /// <summary>
        /// Only filled when the color type is RGBAColor. For any other type it stays null and is
        /// not listed.
        /// </summary>
        RGBAColorProperty segment_TextKitColorRgbaColor = null;
        /// <summary>
        /// Only filled when the color type is MaterialIndex. Otherwise it stays 0 and is not
        /// listed.
        /// </summary>
        float segment_TextKitColorIndex = new float();
        /// <summary>
        /// Wraps the kit's modelling matrix in a MatrixKitProperty when one is shown.
        /// </summary>
        MatrixKitProperty segment_TextKitModellingMatrix = null;
        Text.Alignment segment_TextKitAlignmentHorzVert = new Text.Alignment();
        Text.ReferenceFrame segment_TextKitAlignmentDepth = new Text.ReferenceFrame();
        Text.Justification segment_TextKitAlignmentJustification = new Text.Justification();
        bool segment_TextKitBold = new bool();
        bool segment_TextKitItalic = new bool();
        bool segment_TextKitOverline = new bool();
        bool segment_TextKitStrikethrough = new bool();
        bool segment_TextKitUnderline = new bool();
        float segment_TextKitSlantAngle = new float();
        float segment_TextKitLineSpacing = new float();
        Text.Rotation segment_TextKitRotationRot = new Text.Rotation();
        float segment_TextKitRotationAngle = new float();
        bool segment_TextKitExtraSpaceState = new bool();
        float segment_TextKitExtraSpaceSize = new float();
        Text.SizeUnits segment_TextKitExtraSpaceUnits = new Text.SizeUnits();
        bool segment_TextKitGreekingState = new bool();
        float segment_TextKitGreekingSize = new float();
        Text.GreekingUnits segment_TextKitGreekingUnits = new Text.GreekingUnits();
        Text.GreekingMode segment_TextKitGreekingMode = new Text.GreekingMode();
        bool segment_TextKitSizeToleranceState = new bool();
        float segment_TextKitSizeToleranceSize = new float();
        Text.SizeToleranceUnits segment_TextKitSizeToleranceUnits = new Text.SizeToleranceUnits();
        float segment_TextKitSize = new float();
        Text.SizeUnits segment_TextKitUnits = new Text.SizeUnits();
        string segment_TextKitFontName = null;
        Text.Transform segment_TextKitTransformTrans = new Text.Transform();
        Text.Renderer segment_TextKitRendererRend = new Text.Renderer();
        float segment_TextKitPreferenceCutoffSize = new float();
        Text.SizeUnits segment_TextKitPreferenceCutoffUnits = new Text.SizeUnits();
        Text.Preference segment_TextKitPreferenceSmaller = new Text.Preference();
        Text.Preference segment_TextKitPreferenceLarger = new Text.Preference();
        VectorProperty segment_TextKitPath = null;
        float segment_TextKitSpacing = new float();
        bool segment_TextKitBackgroundState = new bool();
        string segment_TextKitBackgroundName = null;
        /// <summary>
        /// Margin sizes and units are kept as two parallel arrays, each exposed as its own entry,
        /// rather than as paired objects.
        /// </summary>
        float[] segment_TextKitBackgroundMarginsSize = null;
        Text.MarginUnits[] segment_TextKitBackgroundMarginsUnits = null;
        string segment_TextKitBackgroundStyle = null;
        /// <summary>
        /// Holds one PointProperty per region point when the kit shows a region.
        /// </summary>
        PointProperty[] segment_TextKitRegion = null;
        Text.RegionAlignment segment_TextKitRegionAlignment = new Text.RegionAlignment();
        Text.RegionFitting segment_TextKitRegionFitting = new Text.RegionFitting();
        bool segment_TextKitRegionAdjustDirection = new bool();
        bool segment_TextKitRegionRelativeCoordinates = new bool();
        bool segment_TextKitRegionWindowSpace = new bool();
        /// <summary>
        /// Holds one UserDataProperty per key and data pair, or null when the kit shows no user
        /// data.
        /// </summary>
        UserDataProperty[] segment_TextKitUserData = null;

        /// <summary>
        /// Sets e.Value from the stored field by switching on the spec's category and then, for
        /// grouped categories, on its name. Single-value categories such as Priority, Text, Bold or
        /// Font ignore the name, so the constructor's names ("String", "State", "Multiplier",
        /// "Renderer") need no case here. An unmatched category or name leaves e.Value unchanged.
        /// </summary>
        void OnGetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Priority":
                    e.Value = segment_TextKitPriority; break;
                case "Position":
                    e.Value = segment_TextKitPosition; break;
                case "Text":
                    e.Value = segment_TextKitString; break;
                // Type is always listed when the kit shows a color. Only one of "Rgba Color" or
                // "Index" can also be listed, depending on that type. The names include the space
                // and must match the constructor's spec names exactly.
                case "Color":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = segment_TextKitColorType; break;
                        case "Rgba Color":
                            e.Value = segment_TextKitColorRgbaColor; break;
                        case "Index":
                            e.Value = segment_TextKitColorIndex; break;
                    }
                    break;
                case "ModellingMatrix":
                    e.Value = segment_TextKitModellingMatrix; break;
                // Here the alignment entries use the spelled-out names "Alignment", "Reference
                // Frame" and "Justification". They must stay identical to the names the
                // constructor passes, or the entry gets no value.
                case "Alignment":
                    switch (e.Property.Name)
                    {
                        case "Alignment":
                            e.Value = segment_TextKitAlignmentHorzVert; break;
                        case "Reference Frame":
                            e.Value = segment_TextKitAlignmentDepth; break;
                        case "Justification":
                            e.Value = segment_TextKitAlignmentJustification; break;
                    }
                    break;
                case "Bold":
                    e.Value = segment_TextKitBold; break;
                case "Italic":
                    e.Value = segment_TextKitItalic; break;
                case "Overline":
                    e.Value = segment_TextKitOverline; break;
                case "Strikethrough":
                    e.Value = segment_TextKitStrikethrough; break;
                case "Underline":
                    e.Value = segment_TextKitUnderline; break;
                case "Slant":
                    e.Value = segment_TextKitSlantAngle; break;
                case "LineSpacing":
                    e.Value = segment_TextKitLineSpacing; break;
                case "Rotation":
                    switch (e.Property.Name)
                    {
                        case "Rot":
                            e.Value = segment_TextKitRotationRot; break;
                        case "Angle":
                            e.Value = segment_TextKitRotationAngle; break;
                    }
                    break;
                // ExtraSpace, Greeking and SizeTolerance share the names State, Size and Units.
                // The category switch selects the right field; for example, Units under
                // SizeTolerance returns the tolerance units, not the extra-space ones.
                case "ExtraSpace":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextKitExtraSpaceState; break;
                        case "Size":
                            e.Value = segment_TextKitExtraSpaceSize; break;
                        case "Units":
                            e.Value = segment_TextKitExtraSpaceUnits; break;
                    }
                    break;
                case "Greeking":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextKitGreekingState; break;
                        case "Size":
                            e.Value = segment_TextKitGreekingSize; break;
                        case "Units":
                            e.Value = segment_TextKitGreekingUnits; break;
                        case "Mode":
                            e.Value = segment_TextKitGreekingMode; break;
                    }
                    break;
                case "SizeTolerance":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextKitSizeToleranceState; break;
                        case "Size":
                            e.Value = segment_TextKitSizeToleranceSize; break;
                        case "Units":
                            e.Value = segment_TextKitSizeToleranceUnits; break;
                    }
                    break;
                // This is the text size category. Both its Size and Units entries exist only when
                // ShowSize succeeded.
                case "Size":
                    switch (e.Property.Name)
                    {
                        case "Size":
                            e.Value = segment_TextKitSize; break;
                        case "Units":
                            e.Value = segment_TextKitUnits; break;
                    }
                    break;
                case "Font":
                    e.Value = segment_TextKitFontName; break;
                case "Transform":
                    e.Value = segment_TextKitTransformTrans; break;
                case "Renderer":
                    e.Value = segment_TextKitRendererRend; break;
                // Cutoff and Units give the size threshold and its unit, while Smaller and Larger
                // give the Text.Preference values.
                case "Preference":
                    switch (e.Property.Name)
                    {
                        case "Cutoff":
                            e.Value = segment_TextKitPreferenceCutoffSize; break;
                        case "Units":
                            e.Value = segment_TextKitPreferenceCutoffUnits; break;
                        case "Smaller":
                            e.Value = segment_TextKitPreferenceSmaller; break;
                        case "Larger":
                            e.Value = segment_TextKitPreferenceLarger; break;
                    }
                    break;
                case "Path":
                    e.Value = segment_TextKitPath; break;
                case "Spacing":
                    e.Value = segment_TextKitSpacing; break;
                case "Background":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextKitBackgroundState; break;
                        case "Name":
                            e.Value = segment_TextKitBackgroundName; break;
                    }
                    break;
                // Size and Units return the two parallel arrays copied in the constructor.
                case "BackgroundMargins":
                    switch (e.Property.Name)
                    {
                        case "Size":
                            e.Value = segment_TextKitBackgroundMarginsSize; break;
                        case "Units":
                            e.Value = segment_TextKitBackgroundMarginsUnits; break;
                    }
                    break;
                case "BackgroundStyle":
                    e.Value = segment_TextKitBackgroundStyle; break;
                // All six region entries are added together, so any of these names can be asked
                // for once the kit shows a region.
                case "Region":
                    switch (e.Property.Name)
                    {
                        case "Region":
                            e.Value = segment_TextKitRegion; break;
                        case "Region Alignment":
                            e.Value = segment_TextKitRegionAlignment; break;
                        case "Region Fitting":
                            e.Value = segment_TextKitRegionFitting; break;
                        case "Region Adjust Direction":
                            e.Value = segment_TextKitRegionAdjustDirection; break;
                        case "Region Relative Coordinates":
                            e.Value = segment_TextKitRegionRelativeCoordinates; break;
                        case "Region Window Space":
                            e.Value = segment_TextKitRegionWindowSpace; break;
                    }
                    break;
                // Returns the UserDataProperty array, or null when the kit shows no user data.
                case "UserData":
                    e.Value = segment_TextKitUserData; break;
            }
        }

        /// <summary>
        /// Hooks OnGetValue and then checks each kit attribute in a fixed order, which is also the
        /// order in which specs are added. Each Show call returns whether the attribute is set and
        /// fills its out arguments. A false result skips both the field and the spec. Out locals
        /// such as aEnable, aAngle, aSize, aUnits, aMultiplier and aName are reused, and each Show
        /// call overwrites them before use.
        /// </summary>
        public TextKitProperty(HPS.TextKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(OnGetValue);
            int aPriority;
            if (kit.ShowPriority(out aPriority))
            {
                segment_TextKitPriority = aPriority;
                this.Properties.Add(
                    new PropertySpec("Priority", typeof(int), "Priority", false));
            }
            Point aPosition;
            // The point is wrapped in a new PointProperty, and the spec passes true as its last
            // argument, as the other wrapped values do.
            if (kit.ShowPosition(out aPosition))
            {
                segment_TextKitPosition = new PointProperty(aPosition);
                this.Properties.Add(
                    new PropertySpec("Position", typeof(PointProperty), "Position", true));
            }
            string aString;
            if (kit.ShowText(out aString))
            {
                segment_TextKitString = aString;
                this.Properties.Add(
                    new PropertySpec("String", typeof(string), "Text", false));
            }
            Material.Type aType;
            RGBAColor aRgbaColor;
            float aIndex;
            // Type is listed first. Then at most one branch adds a second entry: RGBAColor wraps
            // the color in an RGBAColorProperty, and MaterialIndex stores the float index. For
            // example, type MaterialIndex with index 3.5 lists Type and Index = 3.5 while the RGBA
            // field stays null. A type matching neither branch lists Type alone.
            if (kit.ShowColor(out aType, out aRgbaColor, out aIndex))
            {
                segment_TextKitColorType = aType;
                this.Properties.Add(
                    new PropertySpec("Type", typeof(Material.Type), "Color", false));
                if (aType == Material.Type.RGBAColor)
                {
                    segment_TextKitColorRgbaColor = new RGBAColorProperty(aRgbaColor);
                    this.Properties.Add(
                        new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "Color", true));
                }
                if (aType == Material.Type.MaterialIndex)
                {
                    segment_TextKitColorIndex = aIndex;
                    this.Properties.Add(
                        new PropertySpec("Index", typeof(float), "Color", true));
                }
            }
            MatrixKit aMatrix;
            // The matrix kit is wrapped in a new MatrixKitProperty, and the spec passes true as
            // the last argument.
            if (kit.ShowModellingMatrix(out aMatrix))
            {
                segment_TextKitModellingMatrix = new MatrixKitProperty(aMatrix);
                this.Properties.Add(
                    new PropertySpec("Matrix", typeof(MatrixKitProperty), "ModellingMatrix", true));
            }
            Text.Alignment aHorzVert;
            Text.ReferenceFrame aDepth;
            Text.Justification aJustification;
            // The three alignment values come from one call and are listed together under the
            // Alignment category.
            if (kit.ShowAlignment(out aHorzVert, out aDepth, out aJustification))
            {
                segment_TextKitAlignmentHorzVert = aHorzVert;
                this.Properties.Add(
                    new PropertySpec("Alignment", typeof(Text.Alignment), "Alignment", false));
                segment_TextKitAlignmentDepth = aDepth;
                this.Properties.Add(
                    new PropertySpec("Reference Frame", typeof(Text.ReferenceFrame), "Alignment", false));
                segment_TextKitAlignmentJustification = aJustification;
                this.Properties.Add(
                    new PropertySpec("Justification", typeof(Text.Justification), "Alignment", false));
            }
            // aEnable is shared by all the flag queries below. Each Show call assigns it before it
            // is read.
            bool aEnable;
            if (kit.ShowBold(out aEnable))
            {
                segment_TextKitBold = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Bold", false));
            }
            if (kit.ShowItalic(out aEnable))
            {
                segment_TextKitItalic = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Italic", false));
            }
            if (kit.ShowOverline(out aEnable))
            {
                segment_TextKitOverline = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Overline", false));
            }
            if (kit.ShowStrikethrough(out aEnable))
            {
                segment_TextKitStrikethrough = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Strikethrough", false));
            }
            if (kit.ShowUnderline(out aEnable))
            {
                segment_TextKitUnderline = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Underline", false));
            }
            // aAngle is overwritten by ShowRotation below, so the slant is copied before that
            // call.
            float aAngle;
            if (kit.ShowSlant(out aAngle))
            {
                segment_TextKitSlantAngle = aAngle;
                this.Properties.Add(
                    new PropertySpec("Angle", typeof(float), "Slant", false));
            }
            float aMultiplier;
            if (kit.ShowLineSpacing(out aMultiplier))
            {
                segment_TextKitLineSpacing = aMultiplier;
                this.Properties.Add(
                    new PropertySpec("Multiplier", typeof(float), "LineSpacing", false));
            }
            Text.Rotation aRot;
            if (kit.ShowRotation(out aRot, out aAngle))
            {
                segment_TextKitRotationRot = aRot;
                this.Properties.Add(
                    new PropertySpec("Rot", typeof(Text.Rotation), "Rotation", false));
                segment_TextKitRotationAngle = aAngle;
                this.Properties.Add(
                    new PropertySpec("Angle", typeof(float), "Rotation", false));
            }
            float aSize;
            Text.SizeUnits aUnits;
            // State is listed whenever the kit reports extra space, but Size and Units only when
            // it is enabled. A disabled extra space shows State = false alone, and the size field
            // stays 0.
            if (kit.ShowExtraSpace(out aEnable, out aSize, out aUnits))
            {
                segment_TextKitExtraSpaceState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "ExtraSpace", false));
                if (aEnable)
                {
                    segment_TextKitExtraSpaceSize = aSize;
                    this.Properties.Add(
                        new PropertySpec("Size", typeof(float), "ExtraSpace", true));
                    segment_TextKitExtraSpaceUnits = aUnits;
                    this.Properties.Add(
                        new PropertySpec("Units", typeof(Text.SizeUnits), "ExtraSpace", true));
                }
            }
            Text.GreekingUnits aGreekUnits;
            Text.GreekingMode aMode;
            // This uses the same gate as ExtraSpace. Size, Units and Mode are listed only when
            // greeking is enabled, and aSize is reused from the extra-space call.
            if (kit.ShowGreeking(out aEnable, out aSize, out aGreekUnits, out aMode))
            {
                segment_TextKitGreekingState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Greeking", false));
                if (aEnable)
                {
                    segment_TextKitGreekingSize = aSize;
                    this.Properties.Add(
                        new PropertySpec("Size", typeof(float), "Greeking", true));
                    segment_TextKitGreekingUnits = aGreekUnits;
                    this.Properties.Add(
                        new PropertySpec("Units", typeof(Text.GreekingUnits), "Greeking", true));
                    segment_TextKitGreekingMode = aMode;
                    this.Properties.Add(
                        new PropertySpec("Mode", typeof(Text.GreekingMode), "Greeking", true));
                }
            }
            Text.SizeToleranceUnits aToleranceUnits;
            // Size tolerance also lists its Size and Units only when enabled. It overwrites
            // aEnable and aSize once more.
            if (kit.ShowSizeTolerance(out aEnable, out aSize, out aToleranceUnits))
            {
                segment_TextKitSizeToleranceState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "SizeTolerance", false));
                if (aEnable)
                {
                    segment_TextKitSizeToleranceSize = aSize;
                    this.Properties.Add(
                        new PropertySpec("Size", typeof(float), "SizeTolerance", true));
                    segment_TextKitSizeToleranceUnits = aToleranceUnits;
                    this.Properties.Add(
                        new PropertySpec("Units", typeof(Text.SizeToleranceUnits), "SizeTolerance", true));
                }
            }
            // ShowSize overwrites aSize and aUnits, so the text size always comes from this call
            // and not from the earlier gated ones.
            if (kit.ShowSize(out aSize, out aUnits))
            {
                segment_TextKitSize = aSize;
                this.Properties.Add(
                    new PropertySpec("Size", typeof(float), "Size", false));
                segment_TextKitUnits = aUnits;
                this.Properties.Add(
                    new PropertySpec("Units", typeof(Text.SizeUnits), "Size", false));
            }
            string aName;
            if (kit.ShowFont(out aName))
            {
                segment_TextKitFontName = aName;
                this.Properties.Add(
                    new PropertySpec("Name", typeof(string), "Font", false));
            }
            Text.Transform aTrans;
            if (kit.ShowTransform(out aTrans))
            {
                segment_TextKitTransformTrans = aTrans;
                this.Properties.Add(
                    new PropertySpec("Trans", typeof(Text.Transform), "Transform", false));
            }
            Text.Renderer aRend;
            if (kit.ShowRenderer(out aRend))
            {
                segment_TextKitRendererRend = aRend;
                this.Properties.Add(
                    new PropertySpec("Renderer", typeof(Text.Renderer), "Renderer", false));
            }
            float aSmaller;
            Text.Preference aCutoffUnits, aLarger;
            // The out values are stored by position. The float aSmaller fills the cutoff size,
            // aUnits the cutoff units, aCutoffUnits the Smaller preference, and aLarger the Larger
            // preference. aUnits is overwritten again here.
            if (kit.ShowPreference(out aSmaller, out aUnits, out aCutoffUnits, out aLarger))
            {
                segment_TextKitPreferenceCutoffSize = aSmaller;
                this.Properties.Add(
                    new PropertySpec("Cutoff", typeof(float), "Preference", false));
                segment_TextKitPreferenceCutoffUnits = aUnits;
                this.Properties.Add(
                    new PropertySpec("Units", typeof(Text.SizeUnits), "Preference", false));
                segment_TextKitPreferenceSmaller = aCutoffUnits;
                this.Properties.Add(
                    new PropertySpec("Smaller", typeof(Text.Preference), "Preference", false));
                segment_TextKitPreferenceLarger = aLarger;
                this.Properties.Add(
                    new PropertySpec("Larger", typeof(Text.Preference), "Preference", false));
            }
            Vector aPath;
            // The path vector is wrapped in a new VectorProperty.
            if (kit.ShowPath(out aPath))
            {
                segment_TextKitPath = new VectorProperty(aPath);
                this.Properties.Add(
                    new PropertySpec("Path", typeof(VectorProperty), "Path", true));
            }
            if (kit.ShowSpacing(out aMultiplier))
            {
                segment_TextKitSpacing = aMultiplier;
                this.Properties.Add(
                    new PropertySpec("Multiplier", typeof(float), "Spacing", false));
            }
            // The background name is listed only when the background is enabled, and aName is
            // reused from the font call.
            if (kit.ShowBackground(out aEnable, out aName))
            {
                segment_TextKitBackgroundState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Background", false));
                if (aEnable)
                {
                    segment_TextKitBackgroundName = aName;
                    this.Properties.Add(
                        new PropertySpec("Name", typeof(string), "Background", true));
                }
            }
            float[] aMargins;
            Text.MarginUnits[] aMarginUnits;
            // Each array is copied element by element into a newly allocated array of the same
            // length. Each loop runs over its own source, so arrays of different lengths copy
            // without error. Empty arrays give empty arrays, and both specs are still added.
            if (kit.ShowBackgroundMargins(out aMargins, out aMarginUnits))
            {
                segment_TextKitBackgroundMarginsSize = new float[(ulong)aMargins.Length];
                for (uint i = 0; i < aMargins.Length; i++)
                {
                    segment_TextKitBackgroundMarginsSize[i] = aMargins[i];
                }
                this.Properties.Add(
                    new PropertySpec("Size", typeof(float[]), "BackgroundMargins", false));
                segment_TextKitBackgroundMarginsUnits = new Text.MarginUnits[(ulong)aMarginUnits.Length];
                for (uint i = 0; i < aMarginUnits.Length; i++)
                {
                    segment_TextKitBackgroundMarginsUnits[i] = aMarginUnits[i];
                }
                this.Properties.Add(
                    new PropertySpec("Units", typeof(Text.MarginUnits[]), "BackgroundMargins", false));
            }
            // This reuses aName. The spec is named "Name" but is found by its BackgroundStyle
            // category alone in OnGetValue.
            if (kit.ShowBackgroundStyle(out aName))
            {
                segment_TextKitBackgroundStyle = aName;
                this.Properties.Add(
                    new PropertySpec("Name", typeof(string), "BackgroundStyle", false));
            }
            Point[] aRegion;
            Text.RegionAlignment aRegionAlignment;
            Text.RegionFitting aRegionFitting;
            bool aAdjustDirection;
            bool aRelativeCoordinates;
            bool aWindowSpace;
            // One call supplies the region points and five settings. When it succeeds, all six
            // entries are listed, even if the point array is empty.
            if (kit.ShowRegion(out aRegion, out aRegionAlignment, out aRegionFitting, out aAdjustDirection, out aRelativeCoordinates, out aWindowSpace))
            {
                // Each point is wrapped in its own PointProperty. For example, three region points
                // give a three-element array.
                segment_TextKitRegion = new PointProperty[(ulong)aRegion.Length];
                for (uint i = 0; i < aRegion.Length; i++)
                {
                    segment_TextKitRegion[i] = new PointProperty(aRegion[i]);
                }
                this.Properties.Add(
                    new PropertySpec("Region", typeof(PointProperty[]), "Region", false));
                segment_TextKitRegionAlignment = aRegionAlignment;
                this.Properties.Add(
                    new PropertySpec("Region Alignment", typeof(Text.RegionAlignment), "Region", false));
                segment_TextKitRegionFitting = aRegionFitting;
                this.Properties.Add(
                    new PropertySpec("Region Fitting", typeof(Text.RegionFitting), "Region", false));
                segment_TextKitRegionAdjustDirection = aAdjustDirection;
                this.Properties.Add(
                    new PropertySpec("Region Adjust Direction", typeof(bool), "Region", false));
                segment_TextKitRegionRelativeCoordinates = aRelativeCoordinates;
                this.Properties.Add(
                    new PropertySpec("Region Relative Coordinates", typeof(bool), "Region", false));
                segment_TextKitRegionWindowSpace = aWindowSpace;
                this.Properties.Add(
                    new PropertySpec("Region Window Space", typeof(bool), "Region", false));
            }
            nint[] aKeys;
            byte[][] aData;
            // Keys and data are paired by index up to the keys array's length, so the data array
            // must hold at least as many entries or the indexing throws. For example, two keys
            // give two UserDataProperty entries, each built from one key and its byte array.
            if (kit.ShowUserData(out aKeys, out aData))
            {
                segment_TextKitUserData = new UserDataProperty[(ulong)aKeys.Length];
                for (uint i = 0; i < segment_TextKitUserData.Length; i++)
                {
                    segment_TextKitUserData[i] = new UserDataProperty(aKeys[i], aData[i]);
                }
                this.Properties.Add(
                    new PropertySpec("UserData", typeof(UserDataProperty[]), "UserData", false));
            }
        }
    }
}
