/*
 * Shows an HPS bounding kit in a property grid. The constructor asks the kit which settings it
 * holds and registers a spec for each one found. OnGetValue later answers value requests by
 * matching a spec's category and name to the field stored for it.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using HPS;

    public class BoundingKitProperty : DynamicProperty
    {
        private SimpleSphereProperty m_sphere;
        private SimpleCuboidProperty m_cuboid;
        private bool m_exclusion;

        /// <summary>
        /// Sphere and Cuboid share the "Volume" category, so the name decides between them; an
        /// unmatched spec leaves e.Value as it was.
        /// </summary>
        private void OnGetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Volume":
                    switch (e.Property.Name)
                    {
                        case "Sphere": e.Value = m_sphere; break;
                        case "Cuboid": e.Value = m_cuboid; break;
                        default: break;
                    }
                    break;
                case "Exclusion":
                    e.Value = m_exclusion;
                    break;
                default:break;
            }
        }

        public BoundingKitProperty(BoundingKit kit)
        {
            GetValue += OnGetValue;

            SimpleSphere sph;
            SimpleCuboid cub;

            // Sphere and cuboid come from one call, so both specs are added together or neither
            // is.
            if (kit.ShowVolume(out sph, out cub))
            {
                m_sphere = new SimpleSphereProperty(sph);
                Properties.Add(new PropertySpec("Sphere", typeof(SimpleSphereProperty), "Volume", true));
                m_cuboid = new SimpleCuboidProperty(cub);
                Properties.Add(new PropertySpec("Cuboid", typeof(SimpleCuboidProperty), "Volume", true));
            }

            bool exc;
            if (kit.ShowExclusion(out exc))
            {
              m_exclusion = exc;
              Properties.Add(new PropertySpec("Exclusion", typeof(bool), "Exclusion", false));
            }
        }
    }
}
