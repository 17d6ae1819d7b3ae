/*
 * Shows a marker kit's priority, point and user data as property rows. Each value the kit reports
 * is copied or wrapped into a field, and a row is added for it. The getter returns the field by
 * category alone, since each category holds one row.
 */
using System;
using HPS;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class MarkerKitProperty : DynamicProperty
    {
        int priority;
        PointProperty point;
        UserDataProperty[] userData;

        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Priority":
                    e.Value = priority;
                    break;
                case "Point":
                    e.Value = point;
                    break;
                case "UserData":
                    e.Value = userData;
                    break;
            }
        }

        public MarkerKitProperty(MarkerKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            int priority;
            if (kit.ShowPriority(out priority))
            {
                this.priority = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }

            Point point;
            // The point is wrapped in a PointProperty, so the grid shows it as a nested object
            // rather than a raw value.
            if (kit.ShowPoint(out point))
            {
                this.point = new PointProperty(point);
                Properties.Add(new PropertySpec("Point", typeof(PointProperty), "Point", true));
            }

            IntPtr[] userDataKeys;
            Byte[][] userDataValues;
            // Keys and values are paired by index. The loop length comes from the key array, so
            // the value array needs at least that many entries; otherwise indexing throws.
            if (kit.ShowUserData(out userDataKeys, out userDataValues))
            {
                userData = new UserDataProperty[userDataKeys.Length];
                for (int i = 0; i < userData.Length; i++)
                    userData[i] = new UserDataProperty(userDataKeys[i], userDataValues[i]);
                Properties.Add(new PropertySpec("UserData", typeof(UserDataProperty[]), "UserData", false));
            }
        }
    }
}
