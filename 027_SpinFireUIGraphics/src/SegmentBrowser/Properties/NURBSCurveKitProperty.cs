/*
 * Summarizes a NURBS curve kit as property rows: priority, degree, the counts of points, weights
 * and knots, the parameter range and user data. Only array lengths are kept, not the arrays
 * themselves. The getter finds each value by category, and by name inside Parameters.
 */
using HPS;
using System;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class NURBSCurveKitProperty : DynamicProperty
    {
        int priority;
        /// <summary>
        /// The degree is held as ulong to match the UInt64 that ShowDegree returns.
        /// </summary>
        ulong degree;
        int points;
        int weights;
        int knots;
        float parameter_start;
        float parameter_end;
        UserDataProperty[] userData;

        /// <summary>
        /// Points, Weights and Knots each have a single row named Count, so the category alone
        /// tells them apart.
        /// </summary>
        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Priority":
                    e.Value = priority;
                    break;
                case "Degree":
                    e.Value = degree;
                    break;
                case "Points":
                    e.Value = points;
                    break;
                case "Weights":
                    e.Value = weights;
                    break;
                case "Knots":
                    e.Value = knots;
                    break;
                case "Parameters":
                    switch (e.Property.Name)
                    {
                        case "Start":
                            e.Value = parameter_start;
                            break;
                        case "End":
                            e.Value = parameter_end;
                            break;
                    }
                    break;
                case "UserData":
                    e.Value = userData;
                    break;

            }
        }

        public NURBSCurveKitProperty(NURBSCurveKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            int priority;
            if (kit.ShowPriority(out priority))
            {
                this.priority = priority;
                Properties.Add(new PropertySpec("Priority", typeof(int), "Priority", false));
            }

            UInt64 degree;
            if (kit.ShowDegree(out degree))
            {
                this.degree = degree;
                Properties.Add(new PropertySpec("Degree", typeof(UInt64), "Degree", false));
            }

            Point[] points;
            // Only the number of control points is stored; the row shows a count, not the
            // coordinates. Weights and knots are handled the same way.
            if (kit.ShowPoints(out points))
            {
                this.points = points.Length;
                Properties.Add(new PropertySpec("Count", typeof(int), "Points", true));
            }

            float[] weights;
            if (kit.ShowWeights(out weights))
            {
                this.weights = weights.Length;
                Properties.Add(new PropertySpec("Count", typeof(int), "Weights", true));
            }

            Single[] knots;
            if (kit.ShowKnots(out knots))
            {
                this.knots = knots.Length;
                Properties.Add(new PropertySpec("Count", typeof(int), "Knots", true));
            }

            float parameter_start, parameter_end;
            // The start and end parameters come from one call, so their rows appear together or
            // not at all.
            if (kit.ShowParameters(out parameter_start, out parameter_end))
            {
                this.parameter_start = parameter_start;
                Properties.Add(new PropertySpec("Start", typeof(float), "Parameters", false));
                this.parameter_end = parameter_end;
                Properties.Add(new PropertySpec("End", typeof(float), "Parameters", false));
            }

            IntPtr[] userDataKeys;
            Byte[][] userDataValues;
            // Keys and values are paired by index, and the key array sets the length, so the value
            // array must be at least as long.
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
