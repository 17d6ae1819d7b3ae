using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Viewer.ViewModels.Assembly;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The properties window of an assembly item: its user-defined metadata rows, each with a
    /// unique id and its own validation.
    /// </summary>
    public class PropertiesViewModel : Screen
    {
        private uint _lastExternalMetadataItemViewModelId;

        public ObservableCollection<ExternalMetadataItemViewModel> ExternalMetadataItemViewModels { get; } = new ObservableCollection<ExternalMetadataItemViewModel>();

        /// <summary>True while any metadata row has a validation error.</summary>
        public bool HasValidationErrors => ExternalMetadataItemViewModels.Any(item => !string.IsNullOrEmpty(item.Error));

        public uint GetUniqueExternalMetadataItemViewModelId() => ++_lastExternalMetadataItemViewModelId;

        public void NotifyOfValidationErrorsChanged() => NotifyOfPropertyChange(() => HasValidationErrors);
    }
}
