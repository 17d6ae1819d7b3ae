/*
 * Holds one markup option, whether a circle's centre-point coordinates are shown; the constructor
 * turns it on by default.
 */
namespace SpinFire.UI.Graphics.Operators.Markups.Circular.Options
{
    using SpinFire.UI.Graphics.Operators.Markups.Options;

    public class ArcOperatorOptions : MarkupOperatorOptions
    {
        private bool _showCenterPointCoordinates;

        public bool ShowCenterPointCoordinates
        {
            get { return _showCenterPointCoordinates; }
            set { _showCenterPointCoordinates = value; }
        }

        public ArcOperatorOptions()
        {
            ShowCenterPointCoordinates = true;
        }
    }
}
