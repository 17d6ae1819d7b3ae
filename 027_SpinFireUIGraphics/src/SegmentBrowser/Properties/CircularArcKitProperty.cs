/*
 * Presents a circular arc kit as browsable properties: priority, the start, middle and end points,
 * and user data. The constructor queries the kit setting by setting. Whatever the kit reports is
 * copied into a field, with points wrapped as PointProperty, and announced through a PropertySpec
 * whose category names the setting. Later, getValue answers each value request by matching the
 * requested spec's category to one of those fields. Nothing is registered for a setting the kit
 * lacks, and the corresponding field keeps its default.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using HPS;

    public class CircularArcKitProperty : DynamicProperty
    {
        private int priority;
        private PointProperty start;
        private PointProperty middle;
        private PointProperty end;
        private UserDataProperty[] userDatas;

        public CircularArcKitProperty(CircularArcKit kit)
            : base()
        {
            // The handler is hooked up first. The categories given to each PropertySpec below must
            // match the case labels in getValue exactly, or the value is never supplied.
            GetValue += getValue;
            int priority;
            if (kit.ShowPriority(out priority))
            {
                this.priority = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }
            Point start;
            if (kit.ShowStart(out start))
            {
                this.start = new PointProperty(start);
                Properties.Add(new PropertySpec("Start", typeof(PointProperty), "Start", true));
            }
            Point middle;
            if (kit.ShowMiddle(out middle))
            {
                this.middle = new PointProperty(middle);
                Properties.Add(new PropertySpec("Middle", typeof(PointProperty), "Middle", true));
            }
            Point end;
            if (kit.ShowEnd(out end))
            {
                this.end = new PointProperty(end);
                Properties.Add(new PropertySpec("End", typeof(PointProperty), "End", true));
            }
            System.IntPtr[] userDataHandles;
            byte[][] datas;
            if (kit.ShowUserData(out userDataHandles, out datas))
            {
                // The user data array is sized by the handle count, and entry i combines handle i
                // with data block i.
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
            // Each category maps to a single field, so the spec name is not consulted. Unmatched
            // categories fall through and leave e.Value as it was.
            string category = e.Property.Category;
            switch (category)
            {
                case "Priority":
                    e.Value = priority;
                    break;

                case "Start":
                    e.Value = start;
                    break;

                case "Middle":
                    e.Value = middle;
                    break;

                case "End":
                    e.Value = end;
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
