/*
 * Shows a marker attribute kit's symbol and size settings as property rows. The constructor copies
 * whichever values the kit reports into fields and adds a row for each. DynamicProperty_GetValue
 * returns those fields by category, and by name inside the Size category.
 */
using HPS;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class MarkerAttributeKitProperty : DynamicProperty
    {
        string symbol;
        float size;
        Marker.SizeUnits units;

        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                // The symbol row is named "Glyph Name", but only its category is checked here.
                case "Symbol":
                    e.Value = symbol;
                    break;
                case "Size":
                    switch (e.Property.Name)
                    {
                        case "Size":
                            e.Value = size;
                            break;
                        case "Units":
                            e.Value = units;
                            break;
                    }
                    break;
            }
        }

        public MarkerAttributeKitProperty(MarkerAttributeKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            string symbol;
            if (kit.ShowSymbol(out symbol))
            {
                this.symbol = symbol;
                Properties.Add(new PropertySpec("Glyph Name", typeof(string), "Symbol", false));
            }

            float size;
            Marker.SizeUnits units;
            // Size and units come from one call, so their two rows are either both present or both
            // absent.
            if (kit.ShowSize(out size, out units))
            {
                this.size = size;
                Properties.Add(new PropertySpec("Size", typeof(float), "Size", false));
                this.units = units;
                Properties.Add(new PropertySpec("Units", typeof(HPS.Marker.SizeUnits), "Size", false));
            }
        }
    }
}
