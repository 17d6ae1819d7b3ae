/*
 * Shows, hides or refreshes the measurement popup by passing each message's visibility flag and
 * content text to the base Update.
 */
using Caliburn.Micro;
using System.ComponentModel.Composition;
using SpinFire.Graphics.Messages;

namespace SpinFire.Viewer.ViewModels {

    public class MeasurementPopupViewModel : PopupViewModel,
                                             IHandle<UpdateMeasurementPopupMessage> {

        public void Handle(UpdateMeasurementPopupMessage message) {
            Update(message.ShowPopup, message.ContentString);
        }

        public MeasurementPopupViewModel(IEventAggregator events) : base(events) { }
    }
}
