/*
 * Holds a single OnlyVisible flag in a plain backing field; the constructor sets it true rather
 * than leaving the bool default of false.
 */
namespace SpinFire.IO.Options.Export
{
    public sealed class GlTFOptions
    {
        public GlTFOptions()
        {
            OnlyVisible = true;
        }

        private bool onlyVisible;
        
        public bool OnlyVisible
        {
            get { return onlyVisible; }
            set { onlyVisible = value; }
        }
    }
}
