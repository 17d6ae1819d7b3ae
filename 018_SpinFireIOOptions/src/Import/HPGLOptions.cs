/*
 * Holds two display flags for one format, standalone like CGMOptions, starting with BlackAndWhite
 * off and LineThickness on.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class HPGLOptions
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
        /// Both setters store the value as given, so these starting values last until a caller
        /// changes them.
        /// </summary>
        public HPGLOptions()
        {
            this.BlackAndWhite = false;
            this.LineThickness = true;
        }
    }
}
