using System.Windows;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to update the visibility values of <see cref="ShortcutToolBarViewModel"/>.
    /// </summary>
    /// <seealso cref="UpdateShortcutToolBarMessage"/>
    public class UpdateShortcutToolBarMessage
    {
        /// <summary>
        /// Gets or sets a value indicating whether apply visibility on start.
        /// </summary>
        /// <value>
        /// <c>true</c> if [apply visibility on start]; otherwise, <c>false</c>.
        /// </value>
        public bool ApplyVisibilityOnStart { get; set; }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>
        /// The visibility.
        /// </value>
        public Visibility? Visibility { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateShortcutToolBarMessage"/> class.
        /// </summary>
        /// <param name="applyVisibilityOnStart">if set to <c>true</c> [apply visibility on start].</param>
        /// <param name="visibility">The visibility.</param>
        public UpdateShortcutToolBarMessage(bool applyVisibilityOnStart = false, Visibility? visibility = null)
        {
            // A null visibility means no explicit visibility was requested; applyVisibilityOnStart
            // flags whether the stored setting should be applied at startup.
            ApplyVisibilityOnStart = applyVisibilityOnStart;
            Visibility = visibility;
        }
    }
}
