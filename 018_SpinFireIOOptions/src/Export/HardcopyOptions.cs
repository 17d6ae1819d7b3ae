/*
 * Holds page and image settings for a hardcopy export as plain properties with no range or
 * consistency checks, so a zero or negative Width, Height or Resolution is stored exactly as
 * given.
 */
namespace SpinFire.IO.Options.Export
{
    public sealed class HardcopyOptions
    {
        public HardcopyOptions()
        {
            WYSIWYG = true;
            // Width 21 and Height 29.7 are meant to be read with Units set to Centimeters just
            // below; the Units setter only stores the value and never rescales Width or Height.
            Width = 21;
            Height = 29.7;
            Units = HardcopyUnits.Centimeters;
            KeepAspectRatio = true;
            Resolution = 100;
        }

        private bool wysiwyg;
        
        public bool WYSIWYG
        {
            get { return wysiwyg; }
            set { wysiwyg = value; }
        }

        private double width;
        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        private double height;
        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// KeepAspectRatio is only a stored flag; nothing here adjusts Width or Height when it is
        /// true.
        /// </summary>
        private bool keepAspectRatio;
        public bool KeepAspectRatio
        {
            get { return keepAspectRatio; }
            set { keepAspectRatio = value; }
        }

        private float resolution;
        public float Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        /// <summary>
        /// The constructor never assigns SizeType, so a new instance holds the zero value of
        /// HardcopySize.
        /// </summary>
        private HardcopySize sizeType;
        public HardcopySize SizeType
        {
            get { return sizeType; }
            set { sizeType = value; }
        }

        private HardcopyUnits units;
        public HardcopyUnits Units
        {
            get { return units; }
            set { units = value; }
        }
    }
}
