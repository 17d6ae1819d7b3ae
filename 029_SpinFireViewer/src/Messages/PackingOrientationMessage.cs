/*
 * Pairs a packing orientation control view model with an observable collection of orientations,
 * both stored once at construction.
 */
using SpinFire.Viewer.ViewModels.Packing;
using System.Collections.ObjectModel;

namespace SpinFire.Viewer.Messages
{
    public class PackingOrientationMessage
    {
        #region Construction

        public PackingOrientationMessage(PackingOrientationControlViewModel packingOrientationControl, ObservableCollection<PackingOrientation> orientations)
        {
            #region Contracts

            #endregion

            #region Initialization

            // The collection is stored by reference, so adds or removes made on it after sending
            // stay visible through Orientations and still raise its change notifications.
            Orientations = orientations;
            PackingOrientationControl = packingOrientationControl;

            #endregion
        }

        #endregion

        #region Properties

        public ObservableCollection<PackingOrientation> Orientations { get; }

        public PackingOrientationControlViewModel PackingOrientationControl { get; }

        #endregion
    }
}
