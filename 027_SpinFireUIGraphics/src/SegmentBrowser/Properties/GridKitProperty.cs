
/*
 * Presents an HPS.GridKit's set attributes as property entries for the segment browser: priority,
 * grid type, origin, two defining points, two counts and user data. The constructor copies each
 * attribute the kit reports as set, wraps points in PointProperty and key/value pairs in
 * UserDataProperty, and registers a PropertySpec for it. OnGetValue, subscribed to GetValue,
 * returns the stored value for the entry's category. Display names such as First Point contain
 * spaces while categories such as FirstPoint do not, and only the category is compared.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class GridKitProperty : DynamicProperty
    {
        private int priority;
        private HPS.Grid.Type type;
        private PointProperty origin;
        /// <summary>
        /// point1/number1 and point2/number2 hold the first and second point and count, answered
        /// under the First and Second categories.
        /// </summary>
        private PointProperty point1;
        private PointProperty point2;
        private int number1;
        private int number2;
        private UserDataProperty[] userdata;

        /// <summary>
        /// Switches on Category only, so the spaced display names added in the constructor never
        /// need to match a label here. A request for an unknown category leaves e.Value unchanged.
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
                case "Type":
                    {
                        e.Value = type;
                        break;
                    }
                case "Origin":
                    {
                        e.Value = origin;
                        break;
                    }
                case "FirstPoint":
                    {
                        e.Value = point1;
                        break;
                    }
                case "SecondPoint":
                    {
                        e.Value = point2;
                        break;
                    }
                case "FirstCount":
                    {
                        e.Value = number1;
                        break;
                    }
                case "SecondCount":
                    {
                        e.Value = number2;
                        break;
                    }
                case "UserData":
                    {
                        e.Value = userdata;
                        break;
                    }
            }
        }

        public GridKitProperty(HPS.GridKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(OnGetValue);
            if (kit.ShowPriority(out int priority))
            {
                this.priority = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }
            // The grid type is stored as the kit's enum value and listed with that enum type.
            if (kit.ShowType(out HPS.Grid.Type type))
            {
                this.type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Grid.Type), "Type", false));
            }
            if (kit.ShowOrigin(out HPS.Point origin))
            {
                Properties.Add(new PropertySpec("Origin", typeof(PointProperty), "Origin", true));
                this.origin = new PointProperty(origin);
            }
            // Name and category differ here: First Point is the displayed name, and FirstPoint is
            // what OnGetValue looks up. Renaming the category without changing the case label
            // would stop the entry getting its point.
            if (kit.ShowFirstPoint(out HPS.Point point1))
            {
                Properties.Add(new PropertySpec("First Point", typeof(PointProperty), "FirstPoint", true));
                this.point1 = new PointProperty(point1);
            }
            if (kit.ShowSecondPoint(out HPS.Point point2))
            {
                Properties.Add(new PropertySpec("Second Point", typeof(PointProperty), "SecondPoint", true));
                this.point2 = new PointProperty(point2);
            }
            // Counts are copied as given; a zero or negative count from the kit is shown
            // unchanged.
            if (kit.ShowFirstCount(out int number1))
            {
                this.number1 = number1;
                Properties.Add(new PropertySpec("First Count", typeof(int), "FirstCount", false));
            }
            if (kit.ShowSecondCount(out int number2))
            {
                this.number2 = number2;
                Properties.Add(new PropertySpec("Second Count", typeof(int), "SecondCount", false));
            }
            // Keys and values pair by index, and the array length comes from keys, so values needs
            // at least keys.Length items. With no keys, the entry is still added and holds an
            // empty array.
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
