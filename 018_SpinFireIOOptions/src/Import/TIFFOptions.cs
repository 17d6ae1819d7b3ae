/*
 * Holds two image import flags in plain backing fields; a new instance starts with Smooth true and
 * BlackAndWhite false, and the two can be set in any combination.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class TIFFOptions
    {
        public TIFFOptions()
        {
            BlackAndWhite = false;
            Smooth = true;
        }
        
        private bool smooth;
        
        public bool Smooth
        {
            get { return smooth; }
            set { smooth = value; }
        }

        private bool blackAndWhite;
        
        public bool BlackAndWhite
        {
            get { return blackAndWhite; }
            set { blackAndWhite = value; }
        }
    }
}
