
/*
 * Lists the pattern, weight with its units, and hard angle that an HPS.EdgeAttributeKit reports as
 * set, as property entries for the segment browser. The constructor copies each set attribute into
 * a field and adds a matching PropertySpec. OnGetValue, subscribed to GetValue, later returns the
 * field picked by the entry's category and, inside Weight and HardAngle, by its name.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class EdgeAttributeKitProperty : DynamicProperty
    {
        private string pattern;
        private float weight;
        private HPS.Edge.SizeUnits units;
        private float angle;

        private void OnGetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                // Checked by category only, so the display name Pattern Name needs no case of its
                // own.
                case "Pattern":
                    {
                        e.Value = pattern;
                        break;
                    }
                case "Weight":
                    {
                        switch (e.Property.Name)
                        {
                            // Weight is both a category and a name here; the inner switch tells
                            // the weight value apart from its Units entry.
                            case "Weight":
                                {
                                    e.Value = weight;
                                    break;
                                }
                            case "Units":
                                {
                                    e.Value = units;
                                    break;
                                }
                        }
                        break;
                    }
                case "HardAngle":
                    {
                        switch (e.Property.Name)
                        {
                            // Unlike Pattern, this category also checks the name, so its
                            // PropertySpec must be named exactly Angle or its value is never
                            // returned.
                            case "Angle":
                                {
                                    e.Value = angle;
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        public EdgeAttributeKitProperty(HPS.EdgeAttributeKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(OnGetValue);
            if (kit.ShowPattern(out string pattern))
            {
                this.pattern = pattern;
                Properties.Add(new PropertySpec("Pattern Name", typeof(string), "Pattern", false));
            }
            // Weight and units come from one call, so both entries appear together or neither
            // does.
            if (kit.ShowWeight(out float weight, out HPS.Edge.SizeUnits units))
            {
                this.weight = weight;
                Properties.Add(new PropertySpec("Weight", typeof(float), "Weight", false));
                this.units = units;
                Properties.Add(new PropertySpec("Units", typeof(HPS.Edge.SizeUnits), "Weight", false));
            }
            if (kit.ShowHardAngle(out float angle))
            {
                this.angle = angle;
                Properties.Add(new PropertySpec("Angle", typeof(float), "HardAngle", false));
            }
        }
    }
}
