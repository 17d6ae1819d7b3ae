/*
 * Receives popup updates through the event aggregator and passes them to Update, which sets the
 * inherited visibility, text and scaled screen offsets.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Messages;

namespace SpinFire.Viewer.ViewModels {

	public class CommentPopupViewModel : PopupViewModel, IHandle<UpdateCommentPopupMessage> {

		public void Handle(UpdateCommentPopupMessage message) {
			Update(
				message.ShowPopup,
				message.ContentString,
				message.CornerX,
				message.CornerY
			);
		}

		public void Update(bool showPopup, string contentString, double cornerX, double cornerY)
		{
			IsOpen = showPopup;
			ContentString = contentString;
			// The incoming corner coordinates are multiplied by the inherited per-axis scale
			// factors before they become the popup offsets.
			HorizontalOffset = cornerX * _xDpiScaleFactor;
			VerticalOffset = cornerY * _yDpiScaleFactor;
		}

		public CommentPopupViewModel(IEventAggregator events) : base(events) {
		}
	}
}
