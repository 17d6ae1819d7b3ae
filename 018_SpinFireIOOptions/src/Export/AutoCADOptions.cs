/*
 * Holds a single OnlyVisible flag in a plain backing field; the constructor sets it true,
 * overriding the bool default of false.
 */
namespace SpinFire.IO.Options.Export
{
    public sealed class AutoCADOptions
    {
        public AutoCADOptions()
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
