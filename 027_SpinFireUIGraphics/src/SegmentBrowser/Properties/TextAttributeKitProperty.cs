/*
 * Turns the text attributes set on an HPS TextAttributeKit into entries for a dynamic property
 * list. The constructor asks the kit about each attribute through its Show methods. Only when a
 * call reports the attribute as set does it copy the returned values into fields and add one
 * PropertySpec per value, grouped under a category. After that, whenever the list reads an entry,
 * OnGetValue maps the entry's category, and for grouped attributes its name, back to the field
 * filled at construction. The kit is not kept or queried again, so the entries reflect the kit
 * only as it was when this object was built.
 */
using HPS;
using System.ComponentModel;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    /// <summary>
    /// Fills the Properties collection inherited from DynamicProperty and answers its GetValue
    /// event from private fields.
    /// </summary>
    public class TextAttributeKitProperty : DynamicProperty
    {
        /// <summary>
        /// Each field starts at its language default (false, zero, the enum's zero member, or
        /// null). It keeps that default when the matching Show call returns false, and in that case
        /// no spec is listed for it, so OnGetValue is never asked for it.
        /// </summary>
        Text.Alignment segment_TextAttributeKitAlignmentHorzVert = new Text.Alignment();
        Text.ReferenceFrame segment_TextAttributeKitAlignmentDepth = new Text.ReferenceFrame();
        Text.Justification segment_TextAttributeKitAlignmentJustification = new Text.Justification();
        bool segment_TextAttributeKitBold = new bool();
        bool segment_TextAttributeKitItalic = new bool();
        bool segment_TextAttributeKitOverline = new bool();
        bool segment_TextAttributeKitStrikethrough = new bool();
        bool segment_TextAttributeKitUnderline = new bool();
        float segment_TextAttributeKitSlantAngle = new float();
        float segment_TextAttributeKitLineSpacing = new float();
        Text.Rotation segment_TextAttributeKitRotationRot = new Text.Rotation();
        float segment_TextAttributeKitRotationAngle = new float();
        bool segment_TextAttributeKitExtraSpaceState = new bool();
        float segment_TextAttributeKitExtraSpaceSize = new float();
        Text.SizeUnits segment_TextAttributeKitExtraSpaceUnits = new Text.SizeUnits();
        bool segment_TextAttributeKitGreekingState = new bool();
        float segment_TextAttributeKitGreekingSize = new float();
        Text.GreekingUnits segment_TextAttributeKitGreekingUnits = new Text.GreekingUnits();
        Text.GreekingMode segment_TextAttributeKitGreekingMode = new Text.GreekingMode();
        bool segment_TextAttributeKitSizeToleranceState = new bool();
        float segment_TextAttributeKitSizeToleranceSize = new float();
        Text.SizeToleranceUnits segment_TextAttributeKitSizeToleranceUnits = new Text.SizeToleranceUnits();
        float segment_TextAttributeKitSize = new float();
        Text.SizeUnits segment_TextAttributeKitUnits = new Text.SizeUnits();
        /// <summary>
        /// Stays null unless ShowFont reports a font.
        /// </summary>
        string segment_TextAttributeKitFontName = null;
        Text.Transform segment_TextAttributeKitTransformTrans = new Text.Transform();
        Text.Renderer segment_TextAttributeKitRendererRend = new Text.Renderer();
        float segment_TextAttributeKitPreferenceCutoffSize = new float();
        Text.SizeUnits segment_TextAttributeKitPreferenceCutoffUnits = new Text.SizeUnits();
        Text.Preference segment_TextAttributeKitPreferenceSmaller = new Text.Preference();
        Text.Preference segment_TextAttributeKitPreferenceLarger = new Text.Preference();
        /// <summary>
        /// Built only when ShowPath succeeds, by wrapping the kit's vector in a VectorProperty.
        /// Otherwise it stays null.
        /// </summary>
        VectorProperty segment_TextAttributeKitPath = null;
        float segment_TextAttributeKitSpacing = new float();
        bool segment_TextAttributeKitBackgroundState = new bool();
        string segment_TextAttributeKitBackgroundName = null;
        /// <summary>
        /// Holds one BackgroundMarginsProperty per margin, each pairing a size with its unit by
        /// index. It stays null when the kit shows no margins.
        /// </summary>
        BackgroundMarginsProperty[] segment_TextAttributeKitBackgroundMargins = null;
        string segment_TextAttributeKitBackgroundStyle = null;

        /// <summary>
        /// Answers a GetValue request by setting e.Value to the stored field. It switches on the
        /// spec's category first. Categories holding a single value, such as Bold, Slant,
        /// LineSpacing, Font or BackgroundStyle, return their field whatever the spec's name is, so
        /// their names ("State", "Angle", "Multiplier", "Name") need no inner case. Categories
        /// holding several values switch again on the name. A category or name with no case leaves
        /// e.Value as it was.
        /// </summary>
        void OnGetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                // These inner names must match the names the constructor gives the alignment specs
                // exactly ("Align", "Ref", "Justify"). Renaming one side alone leaves that entry
                // without a value.
                case "Alignment":
                    switch (e.Property.Name)
                    {
                        case "Align":
                            e.Value = segment_TextAttributeKitAlignmentHorzVert; break;
                        case "Ref":
                            e.Value = segment_TextAttributeKitAlignmentDepth; break;
                        case "Justify":
                            e.Value = segment_TextAttributeKitAlignmentJustification; break;
                    }
                    break;
                case "Bold":
                    e.Value = segment_TextAttributeKitBold; break;
                case "Italic":
                    e.Value = segment_TextAttributeKitItalic; break;
                case "Overline":
                    e.Value = segment_TextAttributeKitOverline; break;
                case "Strikethrough":
                    e.Value = segment_TextAttributeKitStrikethrough; break;
                case "Underline":
                    e.Value = segment_TextAttributeKitUnderline; break;
                case "Slant":
                    e.Value = segment_TextAttributeKitSlantAngle; break;
                case "LineSpacing":
                    e.Value = segment_TextAttributeKitLineSpacing; break;
                case "Rotation":
                    switch (e.Property.Name)
                    {
                        case "Rot":
                            e.Value = segment_TextAttributeKitRotationRot; break;
                        case "Angle":
                            e.Value = segment_TextAttributeKitRotationAngle; break;
                    }
                    break;
                // ExtraSpace, Greeking and SizeTolerance reuse the names State, Size and Units.
                // The outer category switch keeps them apart: name "Size" under "Greeking" returns
                // the greeking size, and the same name under "ExtraSpace" returns the extra-space
                // size.
                case "ExtraSpace":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextAttributeKitExtraSpaceState; break;
                        case "Size":
                            e.Value = segment_TextAttributeKitExtraSpaceSize; break;
                        case "Units":
                            e.Value = segment_TextAttributeKitExtraSpaceUnits; break;
                    }
                    break;
                case "Greeking":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextAttributeKitGreekingState; break;
                        case "Size":
                            e.Value = segment_TextAttributeKitGreekingSize; break;
                        case "Units":
                            e.Value = segment_TextAttributeKitGreekingUnits; break;
                        case "Mode":
                            e.Value = segment_TextAttributeKitGreekingMode; break;
                    }
                    break;
                case "SizeTolerance":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextAttributeKitSizeToleranceState; break;
                        case "Size":
                            e.Value = segment_TextAttributeKitSizeToleranceSize; break;
                        case "Units":
                            e.Value = segment_TextAttributeKitSizeToleranceUnits; break;
                    }
                    break;
                // This is the text size category, separate from the Size names nested in other
                // categories. Both its Size and Units entries are added together by the
                // constructor.
                case "Size":
                    switch (e.Property.Name)
                    {
                        case "Size":
                            e.Value = segment_TextAttributeKitSize; break;
                        case "Units":
                            e.Value = segment_TextAttributeKitUnits; break;
                    }
                    break;
                case "Font":
                    e.Value = segment_TextAttributeKitFontName; break;
                case "Transform":
                    e.Value = segment_TextAttributeKitTransformTrans; break;
                case "Renderer":
                    e.Value = segment_TextAttributeKitRendererRend; break;
                // Cutoff and Units hold the size threshold and its unit, while Smaller and Larger
                // hold the two Text.Preference values the kit reported.
                case "Preference":
                    switch (e.Property.Name)
                    {
                        case "Cutoff":
                            e.Value = segment_TextAttributeKitPreferenceCutoffSize; break;
                        case "Units":
                            e.Value = segment_TextAttributeKitPreferenceCutoffUnits; break;
                        case "Smaller":
                            e.Value = segment_TextAttributeKitPreferenceSmaller; break;
                        case "Larger":
                            e.Value = segment_TextAttributeKitPreferenceLarger; break;
                    }
                    break;
                case "Path":
                    e.Value = segment_TextAttributeKitPath; break;
                case "Spacing":
                    e.Value = segment_TextAttributeKitSpacing; break;
                case "Background":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = segment_TextAttributeKitBackgroundState; break;
                        case "Name":
                            e.Value = segment_TextAttributeKitBackgroundName; break;
                    }
                    break;
                // Returns the whole margins array, or null when the kit showed none.
                case "BackgroundMargins":
                    e.Value = segment_TextAttributeKitBackgroundMargins; break;
                case "BackgroundStyle":
                    e.Value = segment_TextAttributeKitBackgroundStyle; break;
            }
        }

        /// <summary>
        /// Hooks OnGetValue and then walks the kit's attributes in a fixed order, which is also the
        /// order in which the specs are added to Properties. Each Show call returns whether the
        /// attribute is set and fills its out arguments. A false result skips both the field and
        /// the spec. Several out locals are reused across calls, and each call overwrites them
        /// before their values are read.
        /// </summary>
        public TextAttributeKitProperty(HPS.TextAttributeKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(OnGetValue);
            Text.Alignment aHorzVert;
            Text.ReferenceFrame aDepth;
            Text.Justification aJustification;
            // All three alignment values come from one call, so they are listed together or not at
            // all.
            if (kit.ShowAlignment(out aHorzVert, out aDepth, out aJustification))
            {
                segment_TextAttributeKitAlignmentHorzVert = aHorzVert;
                this.Properties.Add(
                    new PropertySpec("Align", typeof(Text.Alignment), "Alignment", false));
                segment_TextAttributeKitAlignmentDepth = aDepth;
                this.Properties.Add(
                    new PropertySpec("Ref", typeof(Text.ReferenceFrame), "Alignment", false));
                segment_TextAttributeKitAlignmentJustification = aJustification;
                this.Properties.Add(
                    new PropertySpec("Justify", typeof(Text.Justification), "Alignment", false));
            }
            // aEnable is shared by the five style flags and later by ExtraSpace, Greeking,
            // SizeTolerance and Background. Each Show call assigns it before it is copied.
            bool aEnable;
            if (kit.ShowBold(out aEnable))
            {
                segment_TextAttributeKitBold = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Bold", false));
            }
            if (kit.ShowItalic(out aEnable))
            {
                segment_TextAttributeKitItalic = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Italic", false));
            }
            if (kit.ShowOverline(out aEnable))
            {
                segment_TextAttributeKitOverline = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Overline", false));
            }
            if (kit.ShowStrikethrough(out aEnable))
            {
                segment_TextAttributeKitStrikethrough = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Strikethrough", false));
            }
            if (kit.ShowUnderline(out aEnable))
            {
                segment_TextAttributeKitUnderline = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Underline", false));
            }
            // aAngle is filled again by ShowRotation below, so the slant value must be copied here
            // before that call.
            float aAngle;
            if (kit.ShowSlant(out aAngle))
            {
                segment_TextAttributeKitSlantAngle = aAngle;
                this.Properties.Add(
                    new PropertySpec("Angle", typeof(float), "Slant", false));
            }
            float aMultiplier;
            if (kit.ShowLineSpacing(out aMultiplier))
            {
                segment_TextAttributeKitLineSpacing = aMultiplier;
                this.Properties.Add(
                    new PropertySpec("Multiplier", typeof(float), "LineSpacing", false));
            }
            Text.Rotation aRot;
            if (kit.ShowRotation(out aRot, out aAngle))
            {
                segment_TextAttributeKitRotationRot = aRot;
                this.Properties.Add(
                    new PropertySpec("Rot", typeof(Text.Rotation), "Rotation", false));
                segment_TextAttributeKitRotationAngle = aAngle;
                this.Properties.Add(
                    new PropertySpec("Angle", typeof(float), "Rotation", false));
            }
            float aSize;
            Text.SizeUnits aUnits;
            // The State entry is added whenever the kit reports extra space. Size and Units are
            // added only when the state is enabled, and they pass true as the last PropertySpec
            // argument, unlike the State entry. For example, a kit reporting extra space as
            // disabled with size 5 yields only State = false; the size field stays 0 and is not
            // listed.
            if (kit.ShowExtraSpace(out aEnable, out aSize, out aUnits))
            {
                segment_TextAttributeKitExtraSpaceState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "ExtraSpace", false));
                if (aEnable)
                {
                    segment_TextAttributeKitExtraSpaceSize = aSize;
                    this.Properties.Add(
                        new PropertySpec("Size", typeof(float), "ExtraSpace", true));
                    segment_TextAttributeKitExtraSpaceUnits = aUnits;
                    this.Properties.Add(
                        new PropertySpec("Units", typeof(Text.SizeUnits), "ExtraSpace", true));
                }
            }
            Text.GreekingUnits aGreekUnits;
            Text.GreekingMode aMode;
            // This follows the same pattern as ExtraSpace. State is always listed, and Size, Units
            // and Mode are listed only when greeking is enabled. aSize is reused from the
            // extra-space call.
            if (kit.ShowGreeking(out aEnable, out aSize, out aGreekUnits, out aMode))
            {
                segment_TextAttributeKitGreekingState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Greeking", false));
                if (aEnable)
                {
                    segment_TextAttributeKitGreekingSize = aSize;
                    this.Properties.Add(
                        new PropertySpec("Size", typeof(float), "Greeking", true));
                    segment_TextAttributeKitGreekingUnits = aGreekUnits;
                    this.Properties.Add(
                        new PropertySpec("Units", typeof(Text.GreekingUnits), "Greeking", true));
                    segment_TextAttributeKitGreekingMode = aMode;
                    this.Properties.Add(
                        new PropertySpec("Mode", typeof(Text.GreekingMode), "Greeking", true));
                }
            }
            Text.SizeToleranceUnits aToleranceUnits;
            // SizeTolerance lists its Size and Units only when enabled, which is the same gate
            // used for ExtraSpace and Greeking.
            if (kit.ShowSizeTolerance(out aEnable, out aSize, out aToleranceUnits))
            {
                segment_TextAttributeKitSizeToleranceState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "SizeTolerance", false));
                if (aEnable)
                {
                    segment_TextAttributeKitSizeToleranceSize = aSize;
                    this.Properties.Add(
                        new PropertySpec("Size", typeof(float), "SizeTolerance", true));
                    segment_TextAttributeKitSizeToleranceUnits = aToleranceUnits;
                    this.Properties.Add(
                        new PropertySpec("Units", typeof(Text.SizeToleranceUnits), "SizeTolerance", true));
                }
            }
            // ShowSize overwrites aSize and aUnits, which were last set by the extra-space and
            // size-tolerance calls. The text size therefore always comes from this call.
            if (kit.ShowSize(out aSize, out aUnits))
            {
                segment_TextAttributeKitSize = aSize;
                this.Properties.Add(
                    new PropertySpec("Size", typeof(float), "Size", false));
                segment_TextAttributeKitUnits = aUnits;
                this.Properties.Add(
                    new PropertySpec("Units", typeof(Text.SizeUnits), "Size", false));
            }
            string aName;
            if (kit.ShowFont(out aName))
            {
                segment_TextAttributeKitFontName = aName;
                this.Properties.Add(
                    new PropertySpec("Name", typeof(string), "Font", false));
            }
            Text.Transform aTrans;
            if (kit.ShowTransform(out aTrans))
            {
                segment_TextAttributeKitTransformTrans = aTrans;
                this.Properties.Add(
                    new PropertySpec("Trans", typeof(Text.Transform), "Transform", false));
            }
            Text.Renderer aRend;
            if (kit.ShowRenderer(out aRend))
            {
                segment_TextAttributeKitRendererRend = aRend;
                this.Properties.Add(
                    new PropertySpec("Rend", typeof(Text.Renderer), "Renderer", false));
            }
            float aSmaller;
            Text.Preference aCutoffUnits, aLarger;
            // The out values are stored by position. The float aSmaller fills the cutoff size,
            // aUnits fills the cutoff units, aCutoffUnits fills the Smaller preference, and
            // aLarger fills the Larger preference. This call also overwrites aUnits again.
            if (kit.ShowPreference(out aSmaller, out aUnits, out aCutoffUnits, out aLarger))
            {
                segment_TextAttributeKitPreferenceCutoffSize = aSmaller;
                this.Properties.Add(
                    new PropertySpec("Cutoff", typeof(float), "Preference", false));
                segment_TextAttributeKitPreferenceCutoffUnits = aUnits;
                this.Properties.Add(
                    new PropertySpec("Units", typeof(Text.SizeUnits), "Preference", false));
                segment_TextAttributeKitPreferenceSmaller = aCutoffUnits;
                this.Properties.Add(
                    new PropertySpec("Smaller", typeof(Text.Preference), "Preference", false));
                segment_TextAttributeKitPreferenceLarger = aLarger;
                this.Properties.Add(
                    new PropertySpec("Larger", typeof(Text.Preference), "Preference", false));
            }
            Vector aPath;
            // The path is wrapped in a new VectorProperty, and its spec passes true as the last
            // PropertySpec argument.
            if (kit.ShowPath(out aPath))
            {
                segment_TextAttributeKitPath = new VectorProperty(aPath);
                this.Properties.Add(
                    new PropertySpec("Path", typeof(VectorProperty), "Path", true));
            }
            // Spacing reuses aMultiplier from the line-spacing call and stores it in its own field
            // under the Spacing category.
            if (kit.ShowSpacing(out aMultiplier))
            {
                segment_TextAttributeKitSpacing = aMultiplier;
                this.Properties.Add(
                    new PropertySpec("Multiplier", typeof(float), "Spacing", false));
            }
            // The background name is stored and listed only when the background is enabled. A
            // disabled background shows just State = false, and the name field stays null.
            if (kit.ShowBackground(out aEnable, out aName))
            {
                segment_TextAttributeKitBackgroundState = aEnable;
                this.Properties.Add(
                    new PropertySpec("State", typeof(bool), "Background", false));
                if (aEnable)
                {
                    segment_TextAttributeKitBackgroundName = aName;
                    this.Properties.Add(
                        new PropertySpec("Name", typeof(string), "Background", true));
                }
            }
            float[] aMargins;
            Text.MarginUnits[] aMarginUnits;
            // The margins are paired by index up to the margins array's length, so the units array
            // must hold at least as many entries or the indexing throws. An empty margins array
            // gives an empty array, and the spec is still added. For example, margins {2, 4} with
            // units {A, B} give two entries, (2, A) and (4, B).
            if (kit.ShowBackgroundMargins(out aMargins, out aMarginUnits))
            {
                segment_TextAttributeKitBackgroundMargins = new BackgroundMarginsProperty[(ulong)aMargins.Length];
                for (uint i = 0; i < segment_TextAttributeKitBackgroundMargins.Length; i++)
                {
                    segment_TextAttributeKitBackgroundMargins[i] = new BackgroundMarginsProperty(aMargins[i], aMarginUnits[i]);
                }
                this.Properties.Add(
                    new PropertySpec("BackgroundMargins", typeof(BackgroundMarginsProperty[]), "BackgroundMargins", false));
            }
            // This reuses aName from the font and background calls. The spec is named "Name" but
            // is found by its BackgroundStyle category alone.
            if (kit.ShowBackgroundStyle(out aName))
            {
                segment_TextAttributeKitBackgroundStyle = aName;
                this.Properties.Add(
                    new PropertySpec("Name", typeof(string), "BackgroundStyle", false));
            }
        }
    }
}
