/*
 * Turns a cutting section kit into browsable properties: priority, the cutting planes, the
 * visualization mode, color and scale, and user data. The constructor copies each setting the kit
 * reports into fields, wrapping planes, color and user data in property objects, and registers
 * specs for them. getValue returns the field for the requested category, and inside Visualization
 * it also uses the spec name to pick the field. Settings the kit does not report are not
 * registered, and their fields keep their defaults.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using HPS;

    public class CuttingSectionKitProperty : DynamicProperty
    {
        private int priority;
        private PlaneProperty[] planes;
        private CuttingSection.Mode mode;
        private RGBAColorProperty color;
        private float scale;
        private UserDataProperty[] userDatas;

        public CuttingSectionKitProperty(CuttingSectionKit kit)
            : base()
        {
            // Attached before any spec is added. Each category passed to PropertySpec must match a
            // case label in getValue.
            GetValue += getValue;
            int priority;
            if (kit.ShowPriority(out priority))
            {
                this.priority = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }
            // Outputs for all the later Show calls are declared together up front.
            Plane[] planes;
            CuttingSection.Mode mode;
            RGBAColor rgba;
            float scale;
            System.IntPtr[] userDataHandles;
            byte[][] datas;
            if (kit.ShowPlanes(out planes))
            {
                // Each plane is wrapped one to one, so the array length equals the number of
                // planes the kit returns.
                this.planes = new PlaneProperty[planes.Length];
                for (int i = 0; i < this.planes.Length; ++i)
                {
                    this.planes[i] = new PlaneProperty(planes[i]);
                }
                Properties.Add(new PropertySpec("Planes", typeof(PlaneProperty[]), "Planes", false));
            }
            // Mode, color and scale come from one call, so the three Visualization specs are added
            // together or not at all.
            if (kit.ShowVisualization(out mode, out rgba, out scale))
            {
                this.mode = mode;
                Properties.Add(new PropertySpec("Mode", typeof(CuttingSection.Mode), "Visualization", false));
                color = new RGBAColorProperty(rgba);
                Properties.Add(new PropertySpec("Color", typeof(RGBAColorProperty), "Visualization", true));
                this.scale = scale;
                Properties.Add(new PropertySpec("Scale", typeof(float), "Visualization", false));
            }
            if (kit.ShowUserData(out userDataHandles, out datas))
            {
                // The user data array gets one entry per handle, pairing handle i with data block
                // i.
                this.userDatas = new UserDataProperty[userDataHandles.Length];
                for (int i = 0; i < this.userDatas.Length; ++i)
                {
                    this.userDatas[i] = new UserDataProperty(userDataHandles[i], datas[i]);
                }
                Properties.Add(new PropertySpec("UserData", typeof(UserDataProperty[]), "UserData", false));
            }
        }

        private void getValue(object sender, PropertySpecEventArgs e)
        {
            string category = e.Property.Category;
            switch (category)
            {
                case "Priority":
                    e.Value = priority;
                    break;

                case "Planes":
                    e.Value = planes;
                    break;

                case "Visualization":
                    // Visualization is the only category here with more than one spec, so it alone
                    // needs the name to pick the field. An unknown name leaves e.Value unset.
                    switch (e.Property.Name)
                    {
                        case "Mode":
                            e.Value = mode;
                            break;

                        case "Color":
                            e.Value = color;
                            break;

                        case "Scale":
                            e.Value = scale;
                            break;

                        default:
                            break;
                    }
                    break;

                case "UserData":
                    e.Value = userDatas;
                    break;

                default:
                    break;
            }
        }
    }
}
