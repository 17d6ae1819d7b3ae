using Caliburn.Micro;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// One packing container of the containers list. The public properties are the container's
    /// measures only, so two view models of the same container compare equal.
    /// </summary>
    public partial class Packing3DContainerViewModel : PropertyChangedBase
    {
        private readonly Packing3DContainersDialogViewModel _parentDialog;
        private string _name;
        private double _innerLength;
        private double _innerWidth;
        private double _innerHeight;
        private double _tareWeight;
        private double _maxNetWeight;

        public Packing3DContainerViewModel(Packing3DContainerUtilities.Packing3DContainerData data, Packing3DContainersDialogViewModel parentDialog = null)
        {
            _parentDialog = parentDialog;
            _name = data.Name;
            _innerLength = data.InnerLength;
            _innerWidth = data.InnerWidth;
            _innerHeight = data.InnerHeight;
            _tareWeight = data.TareWeight;
            _maxNetWeight = data.MaxNetWeight;
        }

        public string Name { get => _name; set => Set(ref _name, value); }

        public double InnerLength { get => _innerLength; set => Set(ref _innerLength, value); }

        public double InnerWidth { get => _innerWidth; set => Set(ref _innerWidth, value); }

        public double InnerHeight { get => _innerHeight; set => Set(ref _innerHeight, value); }

        public double TareWeight { get => _tareWeight; set => Set(ref _tareWeight, value); }

        public double MaxNetWeight { get => _maxNetWeight; set => Set(ref _maxNetWeight, value); }

        private void Set<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            field = value;
            NotifyOfPropertyChange(propertyName);
            _parentDialog?.NotifyContainersChanged();
        }
    }
}
