/*
 * Names a markup-tree menu action through a nested enum and adds an optional, untyped
 * ExtraParameter for actions that need a value.
 */
using SpinFire.Common.Messages;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.Messages
{
    public class MarkupTreeMessage
    {
        #region Enums

        public enum MessageType
        {
            // Menu actions
            DecimalAsEnvironment,
            DecimalPlaces,
            Copy,
            Delete,
            DisplayUnits,
            HideShow,
            LockPosition,
            StayOnTop,
            Units,
            UserView
        }

        #endregion

        #region Construction

        /// <summary>
        /// extraParameter defaults to null, so actions that need no value pass only the type;
        /// receivers must cast ExtraParameter to the type the chosen action expects.
        /// </summary>
        public MarkupTreeMessage(MessageType type, object extraParameter = null)
        {
            #region Contracts

            #endregion

            #region Initialization

            ExtraParameter = extraParameter;
            Type = type;

            #endregion
        }

        #endregion

        #region Properties

        public object ExtraParameter { get; }

        public MessageType Type { get; }

        #endregion
    }
}
