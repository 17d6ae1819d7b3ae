/*
 * Holds two export flags in plain backing fields with no checks; a new instance starts with
 * MillimeterUnits false and OnlyVisible true, and callers may change either afterward.
 */
namespace SpinFire.IO.Options.Export
{
    public sealed class ACISOptions
    {
        public ACISOptions()
        {
            MillimeterUnits = false;
            OnlyVisible = true;
        }

        private bool millimeterUnits;
        
        public bool MillimeterUnits
        {
            get { return millimeterUnits; }
            set { millimeterUnits = value; }
        }

        private bool onlyVisible;
        
        public bool OnlyVisible
        {
            get { return onlyVisible; }
            set { onlyVisible = value; }
        }
    }
}
