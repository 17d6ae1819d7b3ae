/*
 * Holds two display flags for one format, with no base class or interface, starting with
 * BlackAndWhite off and LineThickness on.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class CGMOptions
    {
        private bool m_bBlackAndWhite;

        private bool m_bLineThickness;

        public bool BlackAndWhite
        {
            get
            {
                return this.m_bBlackAndWhite;
            }
            set
            {
                this.m_bBlackAndWhite = value;
            }
        }

        public bool LineThickness
        {
            get
            {
                return this.m_bLineThickness;
            }
            set
            {
                this.m_bLineThickness = value;
            }
        }

        /// <summary>
        /// Same defaults as HPGLOptions, but the two classes share no type, so code handling both
        /// must treat them separately.
        /// </summary>
        public CGMOptions()
        {
            this.BlackAndWhite = false;
            this.LineThickness = true;
        }
    }
}
