/*
 * Holds four export settings in plain backing fields; a new instance starts with every bool flag
 * false and BRepCompression set to PRCBRepCompression.None.
 */
namespace SpinFire.IO.Options.Export
{
    public sealed class PellenixOptions
    {
        public PellenixOptions()
        {
            BRepCompression = PRCBRepCompression.None;
            TessellationCompression = false;
            IncludeBRep = false;
            SavePreview3D = false;
        }

        private bool savePreview3D;
        
        public bool SavePreview3D
        {
            get { return savePreview3D; }
            set { savePreview3D = value; }
        }
        
        private bool includeBRep;
        
        public bool IncludeBRep
        {
            get { return includeBRep; }
            set { includeBRep = value; }
        }
        
        private bool tessellationCompression;
        
        public bool TessellationCompression
        {
            get { return tessellationCompression; }
            set { tessellationCompression = value; }
        }
        
        /// <summary>
        /// BRepCompression and IncludeBRep are stored independently; nothing here ties a
        /// compression choice to IncludeBRep being true, so any compression value can sit beside
        /// either flag value.
        /// </summary>
        private PRCBRepCompression bRepCompression;
        
        public PRCBRepCompression BRepCompression
        {
            get { return bRepCompression; }
            set { bRepCompression = value; }
        }
    }
}
