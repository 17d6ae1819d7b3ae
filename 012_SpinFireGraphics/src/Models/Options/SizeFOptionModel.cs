/*
 * Adapts the numeric option to hold a SizeF value. It hides the base format string, limits and
 * increment behind string and float views, and hides the values behind SizeF views that cast the
 * base objects. Limits arrive as double and are cast to decimal before reaching the base. The
 * constructor passes typeof(SizeF) as the value type. ConvertedValue alone exposes the raw base
 * object.
 */
using System;
using System.Drawing;
using System.Windows;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options;

public class SizeFOptionModel : NumericOptionModel {
    /// <summary>
    /// Converts the base format string value to a string on every read.
    /// </summary>
    public new string FormatString { get => Convert.ToString(base.FormatString); set => base.FormatString = value; }
    
    /// <summary>
    /// Each limit and the increment are converted to float on read. Assigning one hands the float
    /// straight to the base property.
    /// </summary>
    public new float Minimum { get => Convert.ToSingle(base.Minimum); set => base.Minimum = value; }
    public new float Maximum { get => Convert.ToSingle(base.Maximum); set => base.Maximum = value; }
    public new float Increment { get => Convert.ToSingle(base.Increment); set => base.Increment = value; }
    
    #region | Value Properties |

    /// <summary>
    /// The getter unboxes the base object, so it throws if that object is null or not a SizeF.
    /// </summary>
    public new SizeF Value {
        get => (SizeF) base.Value;
        set => base.Value = value;
    }
    
    /// <summary>
    /// Unlike Value, this passes the base object through uncast, so a read never throws whatever
    /// the base holds.
    /// </summary>
    public override object ConvertedValue {
        get => base.Value;
        set => base.Value = value;
    }
    
    public new SizeF NewValue {
        get => (SizeF) base.NewValue;
        set => base.NewValue = value;
    }

    #endregion

    #region | Constructor |

    /// <summary>
    /// Group number and order inside the group default to 0 and pass through unchanged. The two
    /// trailing nulls fill the last base parameters.
    /// </summary>
    public SizeFOptionModel(IImportExportModel importExportModel, string optionName,
                               // Numeric editor parameters
                                bool allowSpin, string formatString, double minimum, double maximum, double increment,
                                bool mouseWheelActiveOnFocus, bool selectAllOnGotFocus, bool showButtonSpinner, TextAlignment textAlignment, bool isStored = true, object defaultNotStoredOptionValue = null,
                                int       groupNumber = 0, int               orderNumberInsideGroup = 0)
        // Using decimal for base type to match WPFInput->NumericUpDown to increase editing precision
        : base(
               importExportModel, optionName, allowSpin, formatString, (decimal) minimum, (decimal) maximum, (decimal) increment, mouseWheelActiveOnFocus, selectAllOnGotFocus, showButtonSpinner, textAlignment, 
               isStored, defaultNotStoredOptionValue, typeof(SizeF),
               groupNumber, orderNumberInsideGroup, null, null) { }

    #endregion
}
