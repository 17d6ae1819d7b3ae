/*
 * Presents a cutting section attribute kit as browsable properties: cutting level, capping level,
 * material preference, edge weight with its units, and tolerance with its units. Each setting the
 * kit reports is copied into a field and registered as a PropertySpec whose category names the
 * setting. getValue maps a requested spec back to its field, first by category and, for the two
 * paired settings, also by name. Settings the kit does not report get no spec.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using HPS;

    public class CuttingSectionAttributeKitProperty : DynamicProperty
    {
        private CuttingSection.CuttingLevel cuttingLevel;
        private CuttingSection.CappingLevel cappingLevel;
        private CuttingSection.MaterialPreference materialPreference;
        private float edgeWeight;
        private Line.SizeUnits edgeWeightUnits;
        private float tolerance;
        private CuttingSection.ToleranceUnits toleranceUnits;

        public CuttingSectionAttributeKitProperty(CuttingSectionAttributeKit kit)
            : base()
        {
            // Subscribed before registration. Every category string used below has a matching case
            // in getValue.
            GetValue += getValue;
            CuttingSection.CuttingLevel cuttingLevel;
            if (kit.ShowCuttingLevel(out cuttingLevel))
            {
                this.cuttingLevel = cuttingLevel;
                // Both level specs share the name Level, but their categories differ, and category
                // is what getValue dispatches on.
                Properties.Add(new PropertySpec("Level", typeof(CuttingSection.CuttingLevel), "CuttingLevel", false));
            }
            CuttingSection.CappingLevel cappingLevel;
            if (kit.ShowCappingLevel(out cappingLevel))
            {
                this.cappingLevel = cappingLevel;
                Properties.Add(new PropertySpec("Level", typeof(CuttingSection.CappingLevel), "CappingLevel", false));
            }
            CuttingSection.MaterialPreference materialPreference;
            if (kit.ShowMaterialPreference(out materialPreference))
            {
                this.materialPreference = materialPreference;
                Properties.Add(new PropertySpec("Preference", typeof(CuttingSection.MaterialPreference), "MaterialPreference", false));
            }
            float edgeWeight;
            Line.SizeUnits edgeWeightUnits;
            // A single call yields both the weight and its units, so both specs are added together
            // or not at all, sharing the EdgeWeight category.
            if (kit.ShowEdgeWeight(out edgeWeight, out edgeWeightUnits))
            {
                this.edgeWeight = edgeWeight;
                Properties.Add(new PropertySpec("Weight", typeof(float), "EdgeWeight", false));
                this.edgeWeightUnits = edgeWeightUnits;
                Properties.Add(new PropertySpec("Units", typeof(Line.SizeUnits), "EdgeWeight", false));
            }
            float tolerance;
            CuttingSection.ToleranceUnits toleranceUnits;
            if (kit.ShowTolerance(out tolerance, out toleranceUnits))
            {
                this.tolerance = tolerance;
                // The spec name Tolerance matches its category. The inner switch in getValue
                // distinguishes it from Units within that category.
                Properties.Add(new PropertySpec("Tolerance", typeof(float), "Tolerance", false));
                this.toleranceUnits = toleranceUnits;
                Properties.Add(new PropertySpec("Units", typeof(CuttingSection.ToleranceUnits), "Tolerance", false));
            }
        }

        private void getValue(object sender, PropertySpecEventArgs e)
        {
            string category = e.Property.Category;
            switch (category)
            {
                // Single-spec categories return their field directly. Categories not listed leave
                // e.Value as it was.
                case "CuttingLevel":
                    e.Value = cuttingLevel;
                    break;

                case "CappingLevel":
                    e.Value = cappingLevel;
                    break;

                case "MaterialPreference":
                    e.Value = materialPreference;
                    break;

                case "EdgeWeight":
                    // Units appears in both EdgeWeight and Tolerance, so the name alone cannot
                    // choose a field; the outer category switch decides which Units is meant.
                    switch (e.Property.Name)
                    {
                        case "Weight":
                            e.Value = edgeWeight;
                            break;

                        case "Units":
                            e.Value = edgeWeightUnits;
                            break;

                        default:
                            break;
                    }
                    break;

                case "Tolerance":
                    switch (e.Property.Name)
                    {
                        case "Tolerance":
                            e.Value = tolerance;
                            break;

                        case "Units":
                            e.Value = toleranceUnits;
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
