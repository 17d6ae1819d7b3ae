using Caliburn.Micro;

using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Packing
{
    /// <summary>
    /// Represents a packing orientation
    /// </summary>
    public class PackingOrientation : PropertyChangedBase
    {
        #region Member Variables

        /// <summary>
        /// Every Selected assignment goes through this; it must be set before Selected is used.
        /// </summary>
        private PackingOrientationControlViewModel controlViewModel;

        private bool selected;
        private readonly PackingOrientationType packingOrientationType;
        private readonly string name;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of the packing orientation.
        /// </summary>
        public PackingOrientationType PackingOrientationType
        {
            get { return this.packingOrientationType; }
        }

        /// <summary>
        /// Gets the name of the packing orientation.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this orientation is selected.
        /// </summary>
        public bool Selected
        {
            get { return this.selected; }
            set
            {
                // There is no check against the current value, so every assignment runs the list
                // update. UpdateSelectedOrientations relies on this: it clears the list first, and
                // re-assigning true must add the item back.
                this.selected = value;

                // If this item is selected, add it to the SelectedOrientations list
                if (this.selected)
                {
                    this.controlViewModel.SelectedOrientations.Add(this);
                }
                else // If this item is not selected, remove it from the SelectedOrientations list
                {
                    this.controlViewModel.SelectedOrientations.Remove(this);
                }

                // The list is changed before this call, so handlers see the new selection.
                this.controlViewModel.SelectedOrientationsChanged();

                this.NotifyOfPropertyChange(() => Selected);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PackingOrientation"/> class.
        /// </summary>
        /// <param name="packingOrientationType">packing orientation</param>
        /// <param name="packingOrientationControlViewModel">The packingOrientationControlViewModel</param>
        /// <param name="selected">Whether the item starts selected; the caller puts it in SelectedOrientations itself.</param>
        public PackingOrientation(PackingOrientationType packingOrientationType, PackingOrientationControlViewModel packingOrientationControlViewModel, bool selected = false)
        {
            this.controlViewModel = packingOrientationControlViewModel;
            this.selected = selected;
            this.packingOrientationType = packingOrientationType;
            // Looked up by the enum name. Interpolation turns a missing resource into an empty
            // string rather than null.
            this.name = $"{Application.Current.TryFindResource(packingOrientationType.ToString())}";
        }

        #endregion
    }
}
