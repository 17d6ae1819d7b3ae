/*
 * Turns a line pattern options kit into rows for a property grid, with one category each for the
 * start cap, end cap, inner cap and join. The constructor asks the kit for each part through its
 * Show methods and copies what it gets into fields. Each row it adds names a category and a
 * property. DynamicProperty_GetValue later maps that category and name back to the field that
 * holds the value. A row for a part is added only when the kit reports that part. Glyph and Type
 * rows are also filtered by the part's modifier.
 */
using System;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class LinePatternOptionsKitProperty : DynamicProperty
    {
        /// <summary>
        /// These fields hold the values read from the kit during construction. A field keeps its
        /// default when its Show call returns false or when its modifier selects the other detail
        /// row; no row refers to it in that case.
        /// </summary>
        HPS.LinePattern.Modifier start_cap_modifier;
        string start_cap_glyph;
        HPS.LinePattern.Cap start_cap_caps;
        HPS.LinePattern.Modifier end_cap_modifier;
        string end_cap_glyph;
        HPS.LinePattern.Cap end_cap_caps;
        HPS.LinePattern.Cap inner_cap_caps;
        HPS.LinePattern.Modifier join_modifier;
        string join_glyph;
        HPS.LinePattern.Join join_join;

        /// <summary>
        /// Resolves a row to its value by category first, then by name. The strings must match the
        /// ones passed to the PropertySpec constructors below exactly. If nothing matches, e.Value
        /// is left as it was.
        /// </summary>
        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "StartCap":
                    switch (e.Property.Name)
                    {
                        case "Modifier":
                            e.Value = start_cap_modifier;
                            break;
                        case "Glyph":
                            e.Value = start_cap_glyph;
                            break;
                        case "Type":
                            e.Value = start_cap_caps;
                            break;
                    }
                    break;
                case "EndCap":
                    switch (e.Property.Name)
                    {
                        case "Modifier":
                            e.Value = end_cap_modifier;
                            break;
                        case "Glyph":
                            e.Value = end_cap_glyph;
                            break;
                        case "Type":
                            e.Value = end_cap_caps;
                            break;
                    }
                    break;
                // InnerCap has only one row, Type, so the property name is not checked here.
                case "InnerCap":
                    e.Value = inner_cap_caps;
                    break;
                case "Join":
                    switch (e.Property.Name)
                    {
                        case "Modifier":
                            e.Value = join_modifier;
                            break;
                        case "Glyph":
                            e.Value = join_glyph;
                            break;
                        case "Type":
                            e.Value = join_join;
                            break;
                    }
                    break;
            }
        }

        public LinePatternOptionsKitProperty(HPS.LinePatternOptionsKit kit)
        {
            // The handler reads the fields when the grid asks for a value, not now, so the values
            // it returns are the ones stored later in this constructor.
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            // These locals share names with the fields, so each assignment below needs the this.
            // prefix to reach the field.
            HPS.LinePattern.Modifier start_cap_modifier;
            string start_cap_glyph;
            HPS.LinePattern.Cap start_cap_caps;
            // Example: the kit reports a start cap whose modifier is GlyphName. The Modifier and
            // Glyph rows are added under StartCap, Type is skipped, and start_cap_caps keeps its
            // default. An Enumerated modifier gives Modifier and Type instead.
            if (kit.ShowStartCap(out start_cap_modifier, out start_cap_glyph, out start_cap_caps))
            {
                this.start_cap_modifier = start_cap_modifier;
                Properties.Add(new PropertySpec("Modifier", typeof(HPS.LinePattern.Modifier), "StartCap", false));
                if (start_cap_modifier == HPS.LinePattern.Modifier.GlyphName)
                {
                    this.start_cap_glyph = start_cap_glyph;
                    Properties.Add(new PropertySpec("Glyph", typeof(string), "StartCap", true));
                }
                if (start_cap_modifier == HPS.LinePattern.Modifier.Enumerated)
                {
                    this.start_cap_caps = start_cap_caps;
                    Properties.Add(new PropertySpec("Type", typeof(HPS.LinePattern.Cap), "StartCap", true));
                }
            }

            // The start_cap_* locals are reused as scratch for the end cap; the out arguments
            // overwrite their start-cap values, which have already been copied into fields.
            if (kit.ShowEndCap(out start_cap_modifier, out start_cap_glyph, out start_cap_caps))
            {
                this.end_cap_modifier = start_cap_modifier;
                Properties.Add(new PropertySpec("Modifier", typeof(HPS.LinePattern.Modifier), "EndCap", false));
                if (start_cap_modifier == HPS.LinePattern.Modifier.GlyphName)
                {
                    this.end_cap_glyph = start_cap_glyph;
                    Properties.Add(new PropertySpec("Glyph", typeof(string), "EndCap", true));
                }
                if (start_cap_modifier == HPS.LinePattern.Modifier.Enumerated)
                {
                    this.end_cap_caps = start_cap_caps;
                    Properties.Add(new PropertySpec("Type", typeof(HPS.LinePattern.Cap), "EndCap", true));
                }
            }

            // start_cap_caps is reused here only because it has the Cap type that ShowInnerCap
            // fills.
            if (kit.ShowInnerCap(out start_cap_caps))
            {
                this.inner_cap_caps = start_cap_caps;
                Properties.Add(new PropertySpec("Type", typeof(HPS.LinePattern.Cap), "InnerCap", false));
            }

            // Join needs its own local because the join type is LinePattern.Join, not Cap. The
            // modifier and glyph locals are still reused.
            HPS.LinePattern.Join join_join;
            if (kit.ShowJoin(out start_cap_modifier, out start_cap_glyph, out join_join))
            {
                this.join_modifier = start_cap_modifier;
                Properties.Add(new PropertySpec("Modifier", typeof(HPS.LinePattern.Modifier), "Join", false));
                if (start_cap_modifier == HPS.LinePattern.Modifier.GlyphName)
                {
                    this.join_glyph = start_cap_glyph;
                    Properties.Add(new PropertySpec("Glyph", typeof(string), "Join", true));
                }
                if (start_cap_modifier == HPS.LinePattern.Modifier.Enumerated)
                {
                    this.join_join = join_join;
                    Properties.Add(new PropertySpec("Type", typeof(HPS.LinePattern.Join), "Join", true));
                }
            }
        }

    }
}
