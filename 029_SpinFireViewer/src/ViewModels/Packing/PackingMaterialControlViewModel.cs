/*
 * Holds the material choice and the use-weights flag for one packing part. Setting
 * SelectedMaterial updates the packing view model's reset flag, raises a change notification and
 * publishes a MaterialMessage naming this instance as sender. The constructor subscribes to the
 * event aggregator so that UseWeightsMessage events set UseWeights. Dispose removes that
 * subscription.
 */
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Viewer.Messages;
using System;

namespace SpinFire.Viewer.ViewModels.Packing
{
    public class PackingMaterialControlViewModel : PropertyChangedBase, IDisposable, IHandle<UseWeightsMessage>
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Graphics3DModel _graphics3DModel;
        private readonly Packing3DViewModel _packing3DViewModel;
        private bool _disposed;
        private bool _useWeights;

        public System.Collections.Generic.List<Common.ViewModels.MaterialViewModel> Materials
        {
            
            get
            {
                // Exposes the graphics model's own material list rather than a copy held here.
                return _graphics3DModel.Materials;
            }
        }

        private Common.ViewModels.MaterialViewModel _selectedMaterial;

        public Common.ViewModels.MaterialViewModel SelectedMaterial
        {
            get
            {
                return _selectedMaterial;
            }
            set
            {
                _selectedMaterial = value;
                _packing3DViewModel?.UpdateResetEnabledFlag();
                NotifyOfPropertyChange(() => SelectedMaterial);

                // Every assignment publishes, including one that repeats the current material,
                // such as a Clear call when nothing has changed.
                _eventAggregator.PublishOnUIThread(new MaterialMessage(this, _selectedMaterial));
            }
        }

        public bool UseWeights
        {
            get
            {
                return _useWeights;
            }
            set
            {
                _useWeights = value;
                NotifyOfPropertyChange(() => UseWeights);
            }
        }

        public void Clear()
        {
            // Goes through the property, so resetting to the model's material also publishes a
            // MaterialMessage.
            SelectedMaterial = _graphics3DModel.SelectedMaterial;
        }

        public void Handle(UseWeightsMessage message)
        {
            UseWeights = message.UseWeights;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only an explicit Dispose unsubscribes; the finalizer path leaves the aggregator
            // untouched.
            if (disposing)
            {
                _eventAggregator.Unsubscribe(this);
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public PackingMaterialControlViewModel(
            IEventAggregator events,
            Graphics3DModel graphics3DModel,
            Packing3DViewModel packing3DViewModel,
            bool useWeights)
        {
            _eventAggregator = events;
            _eventAggregator.Subscribe(this);

            _graphics3DModel = graphics3DModel;
            _packing3DViewModel  = packing3DViewModel;
            _useWeights = useWeights;

            // Assigning the field directly means construction publishes no MaterialMessage and
            // does not touch the reset flag.
            _selectedMaterial = _graphics3DModel.SelectedMaterial;
        }

        ~PackingMaterialControlViewModel()
        {
            Dispose(false);
        }
    }
}
