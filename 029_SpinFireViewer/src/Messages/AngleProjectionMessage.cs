/*
 * Wraps one AngleProjection value in a message; the constructor sets the property once, and it
 * can't be changed afterward.
 */
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Viewer.Messages
{
    public class AngleProjectionMessage
    {
        #region Construction

        public AngleProjectionMessage(AngleProjection angleProjection)
        {
            #region Contracts

            #endregion

            #region Initialization

            AngleProjection = angleProjection;

            #endregion
        }

        #endregion

        #region Properties

        public AngleProjection AngleProjection { get; }

        #endregion
    }
}
