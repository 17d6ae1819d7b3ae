/*
 * Carries one TubeLengthModel for tube data export; the constructor accepts only that markup type,
 * so other markups can't be sent this way.
 */
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.Messages
{
    public class ExportTubeDataMessage
    {
        #region Construction

        public ExportTubeDataMessage(TubeLengthModel markupModel)
        {
            #region Contracts

            #endregion

            #region Initialization

            MarkupModel = markupModel;

            #endregion
        }

        #endregion

        #region Properties

        public TubeLengthModel MarkupModel { get; }

        #endregion
    }
}
