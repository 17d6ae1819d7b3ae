/*
 * Shows an HPS line attribute kit in a dynamic property grid. The constructor reads the pattern
 * and weight settings the kit reports, keeps the values in fields and registers a spec for each.
 * The GetValue handler then returns those fields by category and name. Pattern options are wrapped
 * in their own property object, so the grid can expand them.
 */
using HPS;
using System.ComponentModel;
using System.Drawing;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class LineAttributeKitProperty : DynamicProperty
    {
        #region Pattern
        string pattern_;
        LinePatternOptionsKitProperty options_;
        #endregion

        #region Weight
        float weight_;
        HPS.Line.SizeUnits units_;
        #endregion

        /// <summary>
        /// Both categories hold two specs, so the name is needed to tell them apart. For example,
        /// category "Weight" with name "Units" returns units_.
        /// </summary>
        private void LineAttributeKitProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Pattern":
                    switch (e.Property.Name)
                    {
                        case "Pattern":
                            e.Value = pattern_;
                            break;

                        case "Options":
                            e.Value = options_;
                            break;
                    }
                    break;

                case "Weight":
                    switch (e.Property.Name)
                    {
                        case "Weight":
                            e.Value = weight_;
                            break;

                        case "Units":
                            e.Value = units_;
                            break;
                    }
                    break;
            }
        }

        public LineAttributeKitProperty(HPS.LineAttributeKit kit) : base()
        {
            this.GetValue += new PropertySpec.PropertySpecEventHandler(LineAttributeKitProperty_GetValue);

            // The pattern string and its options kit come back from one call. The options spec is
            // therefore only considered when the kit reports a pattern.
            if (kit.ShowPattern(out string pattern, out LinePatternOptionsKit options))
            {
                pattern_ = pattern;
                Properties.Add(new PropertySpec("Pattern", typeof(string), "Pattern", false));

                // An empty options kit adds no spec and leaves options_ null, so an "Options" row
                // only appears when there is something inside it to expand.
                if (!options.Empty())
                {
                    options_ = new LinePatternOptionsKitProperty(options);
                    Properties.Add(new PropertySpec("Options", typeof(LinePatternOptionsKitProperty), "Pattern", true));
                }
            }

            // Weight and its units are reported as one pair, so both specs are added together. The
            // units spec is needed to read the number, since a weight of 2 means different things
            // in different units.
            if (kit.ShowWeight(out float weight, out HPS.Line.SizeUnits units))
            {
                weight_ = weight;
                Properties.Add(new PropertySpec("Weight", typeof(float), "Weight", false));

                units_ = units;
                Properties.Add(new PropertySpec("Units", typeof(HPS.Line.SizeUnits), "Weight", false));
            }
        }
    }
}
