/*
 * Wraps a circle kit as a set of browsable properties. The constructor asks the kit for its
 * priority, center, radius, normal and user data. For each setting the kit reports, it copies the
 * value into a field and registers a PropertySpec under a matching category. When a value is
 * requested through the GetValue event, getValue matches the spec's category and hands back the
 * stored field. Settings the kit does not report get no spec, and their fields stay at their
 * defaults.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using HPS;

    public class CircleKitProperty : DynamicProperty
    {
        private int priority;
        private PointProperty center;
        private float radius;
        private VectorProperty normal;
        private UserDataProperty[] userDatas;

        public CircleKitProperty(CircleKit kit)
            : base()
        {
            // Subscribed before any spec is added, so the handler is attached for every spec
            // registered below. Each category string passed to PropertySpec must equal a case
            // label in getValue, or that property's value is never filled in.
            GetValue += getValue;
            int priority;
            if (kit.ShowPriority(out priority))
            {
                this.priority = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }
            Point center;
            if (kit.ShowCenter(out center))
            {
                // The center and normal are wrapped in property objects rather than stored as raw
                // kit values.
                this.center = new PointProperty(center);
                Properties.Add(new PropertySpec("Center", typeof(PointProperty), "Center", true));
            }
            float radius;
            if (kit.ShowRadius(out radius))
            {
                this.radius = radius;
                Properties.Add(new PropertySpec("Radius", typeof(float), "Radius", false));
            }
            Vector normal;
            if (kit.ShowNormal(out normal))
            {
                this.normal = new VectorProperty(normal);
                Properties.Add(new PropertySpec("Normal", typeof(VectorProperty), "Normal", true));
            }
            System.IntPtr[] userDataHandles;
            byte[][] datas;
            if (kit.ShowUserData(out userDataHandles, out datas))
            {
                // Handle i is paired with data block i, so the array holds one entry per handle.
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
            // Dispatch is by category alone because each category here holds exactly one property.
            // A category with no matching case leaves e.Value untouched.
            string category = e.Property.Category;
            switch (category)
            {
                case "Priority":
                    e.Value = priority;
                    break;

                case "Center":
                    e.Value = center;
                    break;

                case "Radius":
                    e.Value = radius;
                    break;

                case "Normal":
                    e.Value = normal;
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
