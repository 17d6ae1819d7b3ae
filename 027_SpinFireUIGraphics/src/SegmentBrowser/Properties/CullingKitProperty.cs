/*
 * Exposes a culling kit's settings as browsable properties grouped by category: deferral extent,
 * extent, back face, vector, vector tolerance and frustum. The constructor reads each setting from
 * the kit. When the kit reports a setting, the constructor stores it in fields and registers specs
 * for it. getValue answers later requests by category and, where a category holds several specs,
 * by spec name as well. Several categories reuse the spec name State, so the category is what
 * tells them apart.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using HPS;

    public class CullingKitProperty : DynamicProperty
    {
        private bool deferralState;
        private uint deferralExtent;
        private bool extentState;
        private uint extent;
        private bool backFaceState;
        private bool vectorState;
        private VectorProperty vector;
        private float tolerance;
        private bool frustumState;

        public CullingKitProperty(CullingKit kit)
            : base()
        {
            GetValue += getValue;
            // state and extent are reused by successive Show calls. Each call overwrites them
            // before they are read, so no value carries over from one setting to the next.
            bool state;
            uint extent;
            if (kit.ShowDeferralExtent(out state, out extent))
            {
                this.deferralState = state;
                Properties.Add(new PropertySpec("State", typeof(bool), "DeferralExtent", false));
                // The Pixels spec is added only while the deferral is on, so a disabled deferral
                // shows just its State, and deferralExtent stays 0.
                if (state)
                {
                    this.deferralExtent = extent;
                    Properties.Add(new PropertySpec("Pixels", typeof(uint), "DeferralExtent", true));
                }
            }
            if (kit.ShowExtent(out state, out extent))
            {
                this.extentState = state;
                Properties.Add(new PropertySpec("State", typeof(bool), "Extent", false));
                if (state)
                {
                    // The local extent shadows the field, which is why this.extent is needed to
                    // store the value.
                    this.extent = extent;
                    Properties.Add(new PropertySpec("Pixels", typeof(uint), "Extent", true));
                }
            }
            if (kit.ShowBackFace(out state))
            {
                this.backFaceState = state;
                Properties.Add(new PropertySpec("State", typeof(bool), "BackFace", false));
            }
            Vector vector;
            if (kit.ShowVector(out state, out vector))
            {
                this.vectorState = state;
                Properties.Add(new PropertySpec("State", typeof(bool), "Vector", false));
                if (state)
                {
                    // Likewise, the Vector spec exists only when the state is true; otherwise the
                    // field stays null.
                    this.vector = new VectorProperty(vector);
                    Properties.Add(new PropertySpec("Vector", typeof(VectorProperty), "Vector", true));
                }
            }
            float tolerance;
            if (kit.ShowVectorTolerance(out tolerance))
            {
                this.tolerance = tolerance;
                // Displayed as Tolerance Degrees but filed under the VectorTolerance category,
                // which is what getValue switches on.
                Properties.Add(new PropertySpec("Tolerance Degrees", typeof(float), "VectorTolerance", false));
            }
            if (kit.ShowFrustum(out state))
            {
                this.frustumState = state;
                Properties.Add(new PropertySpec("State", typeof(bool), "Frustum", false));
            }
        }

        private void getValue(object sender, PropertySpecEventArgs e)
        {
            string category = e.Property.Category;
            switch (category)
            {
                case "DeferralExtent":
                    // DeferralExtent, Extent and Vector each hold two specs, so the name selects
                    // the field. An unmatched name leaves e.Value unset.
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = deferralState;
                            break;

                        case "Pixels":
                            e.Value = deferralExtent;
                            break;

                        default:
                            break;
                    }
                    break;

                case "Extent":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = extentState;
                            break;

                        case "Pixels":
                            e.Value = extent;
                            break;

                        default:
                            break;
                    }
                    break;

                // BackFace, VectorTolerance and Frustum hold one spec each and return their field
                // without a name check.
                case "BackFace":
                    e.Value = backFaceState;
                    break;

                case "Vector":
                    switch (e.Property.Name)
                    {
                        case "State":
                            e.Value = vectorState;
                            break;

                        case "Vector":
                            e.Value = vector;
                            break;

                        default:
                            break;
                    }
                    break;

                case "VectorTolerance":
                    e.Value = tolerance;
                    break;

                case "Frustum":
                    e.Value = frustumState;
                    break;

                default:
                    break;
            }
        }
    }
}
