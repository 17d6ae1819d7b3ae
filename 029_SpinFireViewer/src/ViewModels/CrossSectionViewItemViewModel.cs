using Caliburn.Micro;
using SpinFire.Graphics.Models.Views;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The cross-section standard view; it is disabled (and left out of searches) while the section
    /// profile dialog is open.
    /// </summary>
    public class CrossSectionViewItemViewModel : ViewItemViewModel, IHandle<DisableCrossSectionViewMessage>
    {
        private bool _isCrossSectionEnabled = true;

        public override bool IsCrossSectionEnabled => _isCrossSectionEnabled;

        public void Handle(DisableCrossSectionViewMessage message)
        {
            _isCrossSectionEnabled = !message.Disable;
            NotifyOfPropertyChange(() => IsCrossSectionEnabled);
        }

        public CrossSectionViewItemViewModel(IWindowManager windowManager, IEventAggregator events, ViewItemModel viewItemModel, ViewGroupViewModel viewGroupViewModel)
            : base(windowManager, events, viewItemModel, viewGroupViewModel)
        {
        }
    }
}
