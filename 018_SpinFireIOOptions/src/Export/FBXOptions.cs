/*
 * Holds two export flags, Binary and OnlyVisible, in plain backing fields; both start true because
 * the constructor sets them, whereas an unassigned bool field would be false.
 */
namespace SpinFire.IO.Options.Export
{
    public sealed class FBXOptions
    {
        public FBXOptions()
        {
            OnlyVisible = true;
            Binary = true;
        }

        private bool binary;
        
        public bool Binary
        {
            get { return binary; }
            set { binary = value; }
        }

        private bool onlyVisible;
        
        public bool OnlyVisible
        {
            get { return onlyVisible; }
            set { onlyVisible = value; }
        }
    }
}
