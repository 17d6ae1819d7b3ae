/*
 * Adds corner X and Y coordinates to the base popup update, so a comment popup carries a position
 * as well as visibility and text.
 */
namespace SpinFire.Graphics.Messages
{
    public class UpdateCommentPopupMessage : UpdatePopupMessage
    {
        private readonly double _cornerX;
        private readonly double _cornerY;
        public double CornerX => _cornerX;
        public double CornerY => _cornerY;
        public UpdateCommentPopupMessage(bool showPopup,
                                         string contentString,
                                         double cornerX,
                                         double cornerY) : base(showPopup, contentString)
        {
            this._cornerX = cornerX;
            this._cornerY = cornerY;
        }
    }
}
