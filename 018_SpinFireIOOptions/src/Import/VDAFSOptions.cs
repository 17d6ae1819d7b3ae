/*
 * Adds a single Wireframes flag, set true by the constructor, to the settings inherited from
 * BRepAndTessellationOptions, whose constructor runs first.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class VDAFSOptions : BRepAndTessellationOptions
    {
        public VDAFSOptions()
        {
            Wireframes = true;
        }
        
        private bool wireframes;
        
        public bool Wireframes
        {
            get { return wireframes; }
            set { wireframes = value; }
        }
    }
}
