/*
 * Shows an HPS line kit in a dynamic property grid. The constructor keeps the priority, the number
 * of points and the user data entries the kit reports, and registers one spec per category. The
 * GetValue handler returns each field by category alone, since every category holds exactly one
 * spec.
 */
using HPS;
using System.ComponentModel;
using System.Drawing;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class LineKitProperty : DynamicProperty
    {
        #region Priority
        int priority_;
        #endregion

        #region Points
        int pointsSize_;
        #endregion

        #region UserData
        UserDataProperty[] userData_;
        #endregion

        private void LineKitProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Priority":
                    e.Value = priority_;
                    break;

                case "Points":
                    e.Value = pointsSize_;
                    break;

                case "UserData":
                    e.Value = userData_;
                    break;
            }
        }

        public LineKitProperty(HPS.LineKit kit) : base()
        {
            this.GetValue += new PropertySpec.PropertySpecEventHandler(LineKitProperty_GetValue);

            // The spec is only added when the kit reports a priority. When it does not, the grid
            // shows no priority row at all.
            if (kit.ShowPriority(out var priority))
            {
                this.priority_ = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }

            if (kit.ShowPoints(out HPS.Point[] points))
            {
                // Only the point count is stored, so five points show as Count 5. Their
                // coordinates are not kept.
                this.pointsSize_ = points.Length;
                Properties.Add(new PropertySpec("Count", typeof(int), "Points", true));
            }

            // Keys and data come back as parallel arrays. The loop takes its length from keys and
            // pairs keys[i] with data[i], so three keys give three entries, each holding one key
            // and its bytes.
            if (kit.ShowUserData(out nint[] keys, out byte[][] data))
            {
                userData_ = new UserDataProperty[keys.Length];
                for(int i = 0; i < userData_.Length; i++)
                {
                    userData_[i] = new UserDataProperty(keys[i], data[i]);
                }

                Properties.Add(new PropertySpec("UserData", typeof(UserDataProperty[]), "UserData", false));
            }
        }
    }
}
