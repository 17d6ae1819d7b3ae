/*
 * Describes print page margins as a preset type plus the Margins it stands for, and converts them
 * to and from a comma-separated string. CreatePrintMarginsModel parses that string and returns
 * null on any malformed input. ToString writes the same layout, so the two round-trip. The
 * constructor fills in fixed margins for each preset and requires explicit margins only for
 * Custom.
 */
using System;
using System.Drawing.Printing;

namespace SpinFire.Common.Models
{
    public class PrintMarginsModel
    {
        #region Constants

        private const char ValueSeparator = ',';

        #endregion

        #region Fields

        private PrintMarginsType _type;
        private Margins _margins;

        #endregion

        #region Properties

        public PrintMarginsType Type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public Margins Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }
        #endregion

        #region Methods

        public static PrintMarginsModel CreatePrintMarginsModel(string printMarginsString)
        {
            string[] values = printMarginsString.Split(ValueSeparator);
            PrintMarginsType type;
            // Enum.TryParse also accepts the enum's numeric value, so "4" parses as Custom. An
            // empty string splits into one empty value, which fails to parse and returns null.
            if (values.Length > 0 && Enum.TryParse(values[0], out type))
            {
                if (type == PrintMarginsType.Custom)
                {
                    // Custom needs exactly a type and four integers, in the order left, top,
                    // right, bottom. For example, "Custom,10,20,30,40" gives left 10, top 20,
                    // right 30 and bottom 40.
                    if (values.Length == 5)
                    {
                        int left, right, top, bottom;
                        if (!int.TryParse(values[1], out left))
                        {
                            return null;
                        }
                        if (!int.TryParse(values[2], out top))
                        {
                            return null;
                        }
                        if (!int.TryParse(values[3], out right))
                        {
                            return null;
                        }
                        if (!int.TryParse(values[4], out bottom))
                        {
                            return null;
                        }
                        // Margins takes its arguments as left, right, top, bottom, which is a
                        // different order from the string values read above.
                        return new PrintMarginsModel(type, new Margins(left, right, top, bottom));
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Any extra values after a preset name are ignored.
                    return new PrintMarginsModel(type);
                }
            }
            return null;
        }

        public override string ToString()
        {
            if (Type == PrintMarginsType.Custom)
            {
                // Writes the margins in the same left, top, right, bottom order that
                // CreatePrintMarginsModel reads.
                return Type + "," + Margins.Left + "," + Margins.Top + "," + Margins.Right + "," + Margins.Bottom;
            }
            else
            {
                return Type.ToString();
            }
        }

        #endregion

        public PrintMarginsModel(PrintMarginsType type, Margins margins = null)
        {
            Type = type;
            // Margins values are in hundredths of an inch. The margins argument is ignored for
            // every preset type.
            switch (type)
            {
                case PrintMarginsType.Normal:
                    // 0.98 Inch for all margins
                    Margins = new Margins(98, 98, 98, 98);
                    break;
                case PrintMarginsType.Narrow:
                    // 0.50 Inch for all margins
                    Margins = new Margins(50, 50, 50, 50);
                    break;
                case PrintMarginsType.Moderate:
                    // 0.75 Inch for left and right; 1.00 Inch for top and bottom
                    Margins = new Margins(75, 75, 100, 100);
                    break;
                case PrintMarginsType.Wide:
                    // 2.00 Inch for left and right; 1.00 Inch for top and bottom
                    Margins = new Margins(200, 200, 100, 100);
                    break;
                case PrintMarginsType.Custom:
                    // Custom has no preset to fall back on, so a missing margins object is
                    // rejected.
                    if (margins == null)
                    {
                        throw new Exception("Margins can't be null, when type is 'Custom'");
                    }
                    Margins = margins;
                    break;
            }
        }

        public enum PrintMarginsType
        {
            Normal,
            Narrow,
            Moderate,
            Wide,
            Custom
        }
    }
}
