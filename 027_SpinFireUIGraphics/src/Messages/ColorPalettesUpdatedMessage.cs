using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to update the application colors assosiated with the 
    /// <see cref="ColorPalettesOptionViewModel"/>
    /// </summary>
    /// <seealso cref="ColorPalettesUpdatedMessage"/>
    public class ColorPalettesUpdatedMessage
    {
        private readonly ColorPalettesOptionViewModel _optionViewModel;

        /// <summary>
        /// Gets the <see cref="ColorPalettesOptionViewModel"/>.
        /// </summary>
        /// <value>
        /// The <see cref="ColorPalettesOptionViewModel"/>.
        /// </value>
        public ColorPalettesOptionViewModel ColorPalettesOptionViewModel
        {
            get
            {
                return _optionViewModel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPalettesUpdatedMessage"/> class.
        /// </summary>
        /// <param name="colorPalettesOptionViewModel">The <see cref="ColorPalettesOptionViewModel"/> to get the new values from.</param>
        public ColorPalettesUpdatedMessage(ColorPalettesOptionViewModel colorPalettesOptionViewModel)
        {
            // Holds the whole view model so receivers can read its current colour values when the
            // message is handled, rather than a copy made when it was sent.
            _optionViewModel = colorPalettesOptionViewModel;
        }
    }
}
