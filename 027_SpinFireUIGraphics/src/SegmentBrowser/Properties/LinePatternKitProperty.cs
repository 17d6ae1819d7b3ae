/*
 * Shows an HPS line pattern kit in a dynamic property grid. The constructor records the number of
 * parallels and the join type the kit reports and registers a spec for each. The GetValue handler
 * then returns the stored field by category.
 */
using HPS;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class LinePatternKitProperty : DynamicProperty
    {
        int parallels_;
        HPS.LinePattern.Join join_;

        private void LinePatternKitProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Parallels":
                    e.Value = parallels_;
                    break;

                case "Join":
                    e.Value = join_;
                    break;
            }
        }

        public LinePatternKitProperty(HPS.LinePatternKit kit) : base()
        {
            this.GetValue += new PropertySpec.PropertySpecEventHandler(LinePatternKitProperty_GetValue);

            // Only the number of parallel kits is kept, not their contents. A pattern with two
            // parallels shows as Count 2.
            if (kit.ShowParallels(out LinePatternParallelKit[] parallels))
            {
                parallels_ = parallels.Length;
                Properties.Add(new PropertySpec("Count", typeof(int), "Parallels", true));
            }

            // The handler finds this value by the "Join" category, so the spec's name "Type" does
            // not matter for the lookup.
            if (kit.ShowJoin(out HPS.LinePattern.Join join))
            {
                join_ = join;
                Properties.Add(new PropertySpec("Type", typeof(HPS.LinePattern.Join), "Join", false));
            }
        }
    }
}
