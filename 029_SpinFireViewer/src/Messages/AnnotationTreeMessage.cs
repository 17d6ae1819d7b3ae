/*
 * Names one annotation-tree menu action through a nested enum; the constructor fixes the chosen
 * action in the read-only Type property.
 */
namespace SpinFire.Viewer.Messages
{
    public class AnnotationTreeMessage
    {
        #region Enums

        /// <summary>
        /// The members have no explicit numbers, so their values follow declaration order: HideShow
        /// is 0, Expand 1 and Collapse 2.
        /// </summary>
        public enum MessageType
        {
            // Menu actions
            HideShow,
            Expand,
            Collapse
        }

        #endregion

        #region Construction

        public AnnotationTreeMessage(MessageType type)
        {
            #region Contracts

            #endregion

            #region Initialization

            Type = type;

            #endregion
        }

        #endregion

        #region Properties

        public MessageType Type { get; }

        #endregion
    }
}
