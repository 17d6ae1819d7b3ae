/*
 * Carries one markup model to include in views; it takes the MarkupModel base type, so any markup
 * subtype can be passed.
 */
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.Messages
{
    public class IncludeMarkupToViewsMessage
    {
        #region Construction

        public IncludeMarkupToViewsMessage(MarkupModel markupModel)
        {
            #region Contracts

            #endregion

            #region Initialization

            MarkupModel = markupModel;

            #endregion
        }

        #endregion

        #region Properties

        public MarkupModel MarkupModel { get; }

        #endregion
    }
}
