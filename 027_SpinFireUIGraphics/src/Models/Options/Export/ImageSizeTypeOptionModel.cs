/*
 * Enum option model for choosing an image export size: a fixed list of pixel presets plus Custom,
 * each mapped to a width and height in a static table. Width and Height report the size for the
 * selection being edited (NewValue). Their setters only ever rewrite the Custom entry, so entering
 * a custom size never alters a preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.Common;
using SpinFire.Common.Utilities;
using SpinFire.Common.Properties;
using SpinFire.Controls;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.UI.Graphics.Models.Export;
using System.Drawing;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Class representing ImageSizeTypeOptionModel.
    /// </summary>
    public class ImageSizeTypeOptionModel : EnumOptionModel<ImageSizeTypeOptionModel.SizeType>
    {
        /// <summary>
        /// SizeType Enum.
        /// </summary>
        public enum SizeType
        {
            Custom,
            S640X480,
            S720X480,
            S800X600,
            S1024X768,
            S1280X720,
            S1440X1080,
            S1920X1080,
            S1998X1080,
            S2048X1080,
            S4096X2160
        }
        
        /// <summary>
        /// SizesBySizeType dictionary.
        /// </summary>
        public static readonly Dictionary<SizeType, Size> SizesBySizeType = new Dictionary<SizeType, Size>
        {
            { SizeType.Custom,          new Size(800, 600)      },
            { SizeType.S640X480,        new Size(640, 480)      },
            { SizeType.S720X480,        new Size(720, 480)      },
            { SizeType.S800X600,        new Size(800, 600)      },
            { SizeType.S1024X768,       new Size(1024, 768)     },
            { SizeType.S1280X720,       new Size(1280, 720)     },
            { SizeType.S1440X1080,      new Size(1440, 1080)    },
            { SizeType.S1920X1080,      new Size(1920, 1080)    },
            { SizeType.S1998X1080,      new Size(1998, 1080)    },
            { SizeType.S2048X1080,      new Size(2048, 1080)    },
            { SizeType.S4096X2160,      new Size(4096, 2160)    },
        };

        /// <summary>
        /// Minimum property.
        /// </summary>
        public static int Minimum
        {
            get { return 1; }
        }

        /// <summary>
        /// Width property.
        /// </summary>
        public int Width
        {
            // Looks up the entry for NewValue, the pending selection, rather than the committed
            // Value. Every enum member has a table entry, so First always finds a match; for
            // example, S1280X720 gives 1280.
            get { return SizesBySizeType.First(pair => pair.Key == NewValue).Value.Width; }
            // Only the Custom entry is replaced, keeping its height, and because the table is
            // static the change is seen by every instance. While a preset is selected, the getter
            // still returns the preset's width; setting 500 with S1280X720 selected still reads
            // 1280.
            set { SizesBySizeType[SizeType.Custom] = new Size(value, SizesBySizeType[SizeType.Custom].Height); }
        }

        /// <summary>
        /// Height property.
        /// </summary>
        public int Height
        {
            get { return SizesBySizeType.First(pair => pair.Key == NewValue).Value.Height; }
            // Mirrors the Width setter: it replaces Custom's height and keeps its width, so Custom
            // at 800 by 600 with Height set to 900 becomes 800 by 900.
            set { SizesBySizeType[SizeType.Custom] = new Size(SizesBySizeType[SizeType.Custom].Width, value); }
        }

        /// <summary>
        /// ImageSizeTypeOptionModel constructor.
        /// </summary>
        /// <param name="exportModel">Export model.</param>
        /// <param name="groupNumber">Group number.</param>
        /// <param name="orderNumberInsideGroup">Order number.</param>
        public ImageSizeTypeOptionModel(IImportExportModel exportModel, int groupNumber = 0, int orderNumberInsideGroup = 0)
            : base(exportModel, "SizeType", false, SizeType.Custom, groupNumber, orderNumberInsideGroup)
        { }
    }
}
