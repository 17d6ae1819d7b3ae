/*
 * Shows an HPS camera kit in a property grid. The constructor queries each camera setting, copies
 * the ones the kit holds into fields (wrapping vectors and points in their own property objects)
 * and registers a spec only for those found. OnGetValue then serves each request: single-value
 * categories are matched by category alone, while Projection and Field are split further by spec
 * name.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using HPS;

    public class CameraKitProperty : DynamicProperty
    {
        private VectorProperty m_upVector;
        private PointProperty m_position;
        private PointProperty m_target;
        private Camera.Projection m_projection;
        private float m_obliqueYSkew;
        private float m_obliqueXSkew;
        private float m_fieldWidth;
        private float m_fieldHeight;
        private float m_nearLimit;

        /// <summary>
        /// Up vector, position, target and near limit are matched by category alone, which is why
        /// their display names, such as "Up Vector", can differ from the category strings.
        /// </summary>
        private void OnGetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "UpVector": e.Value = m_upVector; break;
                case "Position": e.Value = m_position; break;
                case "Target": e.Value = m_target; break;
                // Names here must equal the names registered in the constructor, or the value
                // stays unset.
                case "Projection":
                    switch (e.Property.Name)
                    {
                        case "Type": e.Value = m_projection; break;
                        case "Oblique Y Skew": e.Value = m_obliqueYSkew; break;
                        case "Oblique X Skew": e.Value = m_obliqueXSkew; break;
                        default: break;
                    }
                    break;
                case "Field":
                    switch (e.Property.Name)
                    {
                        case "Width": e.Value = m_fieldWidth; break;
                        case "Height": e.Value = m_fieldHeight; break;
                        default: break;
                    }
                    break;
                case "NearLimit": e.Value = m_nearLimit; break;
                default: break;
            }
        }

        public CameraKitProperty(CameraKit kit)
        {
            GetValue += OnGetValue;

            Vector up;
            // A setting the kit lacks gets no spec, so its field, whether null or zero, is never
            // shown.
            if (kit.ShowUpVector(out up))
            {
                m_upVector = new VectorProperty(up);
                Properties.Add(new PropertySpec("Up Vector", typeof(VectorProperty), "UpVector", true));
            }

            HPS.Point pt;
            if (kit.ShowPosition(out pt))
            {
                m_position = new PointProperty(pt);
                Properties.Add(new PropertySpec("Position", typeof(PointProperty), "Position", true));
            }

            // Target is queried separately from position and may be present when position is not.
            if (kit.ShowTarget(out pt))
            {
                m_target = new PointProperty(pt);
                Properties.Add(new PropertySpec("Target", typeof(PointProperty), "Target", true));
            }

            {
                // Braces scope each query's out variables to its own block.
                Camera.Projection pj;
                float ySkew, xSkew;
                // Type and both oblique skews come from one call, so the three specs appear
                // together or not at all.
                if (kit.ShowProjection(out pj, out ySkew, out xSkew))
                {
                    m_projection = pj;
                    Properties.Add(new PropertySpec("Type", typeof(Camera.Projection), "Projection", false));
                    m_obliqueYSkew = ySkew;
                    Properties.Add(new PropertySpec("Oblique Y Skew", typeof(float), "Projection", false));
                    m_obliqueXSkew = xSkew;
                    Properties.Add(new PropertySpec("Oblique X Skew", typeof(float), "Projection", false));
                }
            }

            {
                float fA, fB;
                // Width and height are registered as a pair, and OnGetValue tells them apart by
                // name within "Field".
                if (kit.ShowField(out fA, out fB))
                {
                    m_fieldWidth = fA;
                    Properties.Add(new PropertySpec("Width", typeof(float), "Field", false));
                    m_fieldHeight = fB;
                    Properties.Add(new PropertySpec("Height", typeof(float), "Field", false));
                }
            }

            {
                float lim;
                if (kit.ShowNearLimit(out lim))
                {
                    m_nearLimit = lim;
                    Properties.Add(new PropertySpec("Near Limit", typeof(float), "NearLimit", false));
                }
            }
        }
    }
}
