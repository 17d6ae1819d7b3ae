
/*
 * Presents an HPS.EllipseKit's priority, center, major and minor points and user data as property
 * entries for the segment browser. The constructor copies each item the kit reports as set,
 * wrapping points in PointProperty objects and key/value pairs in UserDataProperty objects, and
 * registers a PropertySpec per item. OnGetValue, subscribed to GetValue, returns the stored object
 * chosen by the entry's category alone, since no category here holds more than one entry.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class EllipseKitProperty : DynamicProperty
    {
        private int priority;
        private PointProperty center;
        private PointProperty major;
        private PointProperty minor;
        /// <summary>
        /// One element per user-data key, each holding the key together with its byte value.
        /// </summary>
        private UserDataProperty[] userdata;

        /// <summary>
        /// Each category has exactly one entry, so no name check is needed; an unknown category
        /// leaves e.Value unchanged.
        /// </summary>
        private void OnGetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Priority":
                    {
                        e.Value = priority;
                        break;
                    }
                case "Center":
                    {
                        e.Value = center;
                        break;
                    }
                case "Major":
                    {
                        e.Value = major;
                        break;
                    }
                case "Minor":
                    {
                        e.Value = minor;
                        break;
                    }
                case "UserData":
                    {
                        e.Value = userdata;
                        break;
                    }
            }
        }

        public EllipseKitProperty(HPS.EllipseKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(OnGetValue);
            if (kit.ShowPriority(out int priority))
            {
                this.priority = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }
            if (kit.ShowCenter(out HPS.Point center))
            {
                // The entry is declared with type PointProperty rather than HPS.Point, matching
                // the wrapper object that OnGetValue returns.
                Properties.Add(new PropertySpec("Center", typeof(PointProperty), "Center", true));
                this.center = new PointProperty(center);
            }
            if (kit.ShowMajor(out HPS.Point major))
            {
                Properties.Add(new PropertySpec("Major", typeof(PointProperty), "Major", true));
                this.major = new PointProperty(major);
            }
            if (kit.ShowMinor(out HPS.Point minor))
            {
                Properties.Add(new PropertySpec("Minor", typeof(PointProperty), "Minor", true));
                this.minor = new PointProperty(minor);
            }
            // keys and values are paired by index. The array is sized from keys, so values is
            // expected to have at least keys.Length items. An empty keys array still adds a
            // UserData entry, holding an empty array.
            if (kit.ShowUserData(out nint[] keys, out byte[][] values))
            {
                userdata = new UserDataProperty[keys.Length];
                for (int i = 0; i < userdata.Length; i++)
                    userdata[i] = new UserDataProperty(keys[i], values[i]);
                Properties.Add(new PropertySpec("UserData", typeof(UserDataProperty[]), "UserData", false));
            }
        }
    }
}
