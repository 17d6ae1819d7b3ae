using System;
using System.Windows.Controls;

namespace SpinFire.Controls.TreeListView
{
    /// <summary>
    /// This class wraps the behavior of <see cref="GridViewColumn"/>
    /// with a new width property that can be static, weight or dynamic.
    /// This is especially feasible for a dynamic <see cref="GridView" /> object.
    /// </summary>
    public class GridViewColumnResizeBehavior
    {
        #region Fields

        private readonly GridViewColumn element;
        private string width;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the width of a GridViewColumn.
        /// The width of the column is determined by the condition as follows:
        /// null- the value is not set;
        /// number≥0- the static value is set in pixels, e.g. "150" means the width is strictly 150px;
        /// *, number* - the dynamic value is set, e.g. "2*" means the width is twice proportional to other column that has 1* width.
        /// </summary>
        public string Width
        {
            get { return width; }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Condition indicating if the width is static. 
        /// </summary>
        public bool IsStatic
        {
            // A negative number such as "-5" still parses, so it is not static and counts as one
            // share.
            get { return StaticWidth >= 0; }
        }

        /// <summary>
        /// The static value of width in pixels.
        /// Must not be null and parsed to double, otherwise the value is -1.
        /// </summary>
        public double StaticWidth
        {
            get {
                double value;
                if (!double.TryParse(Width, out value))
                {
                    return -1;
                }
                return value;
            }
        }

        /// <summary>
        /// The percent of width defined as <see cref="Multiplier"/>*100.
        /// For constants, the value is set to 0.
        /// </summary>
        public double Percentage
        {
            // Example: "2*" gives 200, "*" gives 100, "150" gives 0.
            get { return IsStatic ? 0 : Multiplier * 100; }
        }

        /// <summary>
        /// The multiplier computed as follows:
        /// 1- for constant widths;
        /// 1- for multipliers (*, 1*, pxConst*) - if not parseable, uses
        /// constant of 1 instead.
        /// </summary>
        public double Multiplier
        {
            get
            {
                if (Width == "*" || Width == "1*")
                {
                    return 1;
                }
                // Any non-static text without a trailing star, such as "abc", counts as one share.
                if (Width == null || !Width.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                {
                    return 1;
                }

                double value;
                if (!double.TryParse(Width.Substring(0, Width.Length - 1), out value))
                {
                    return 1;
                }
                return value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Static columns take their pixel width. The others share allowedSpace by Percentage over
        /// totalPercentage. Example: "2*" with 600 available and a total of 300 gets 400.
        /// </summary>
        public void SetWidth(double allowedSpace, double totalPercentage)
        {
            element.Width = IsStatic ? StaticWidth : allowedSpace * (Percentage / totalPercentage);
        }

        #endregion

        public GridViewColumnResizeBehavior(GridViewColumn element)
        {
            this.element = element;
        }
    }
}
