/*
 * Converts a width into an open trapezoid outline 20 units high, widened by 52 units plus slanted
 * ends, for drawing a tab shape. Example: 100 gives the points (-2,0), (8,20), (152,20), (160,0).
 * The value must be a boxed double or the cast throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SpinFire.Controls.ScrollableTabControl
{
    public class TrapezoidConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            PathSegmentCollection psc = new PathSegmentCollection(3);
            double height = 20;
            double bottomwidth = (double)value;
            double pahtwidth = bottomwidth + 52;

            psc.Add(new LineSegment(new Point(8, height), true));
            psc.Add(new LineSegment(new Point(pahtwidth, height), true));
            psc.Add(new LineSegment(new Point(pahtwidth + 8, 0), true));
            // The figure is left open, so its top edge from (pahtwidth + 8, 0) back to (-2, 0) is
            // not part of the outline.
            PathFigure pf = new PathFigure(new Point(-2,0), psc, false);
            return new PathGeometry
            {
                Figures = { pf }
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
