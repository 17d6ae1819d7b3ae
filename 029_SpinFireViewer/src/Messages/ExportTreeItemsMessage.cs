/*
 * Names which tree group to export through a nested enum value that is fixed at construction.
 */
namespace SpinFire.Viewer.Messages
{
    public class ExportTreeItemsMessage
    {
        #region Enums

        /// <summary>
        /// The three groups are dimension markups, notes and annotations; a receiver chooses what
        /// to export by this value.
        /// </summary>
        public enum GroupType
        {
            DimensionMarkups,
            Notes,
            Annotations
        }

        #endregion

        #region Construction

        public ExportTreeItemsMessage(GroupType type)
        {
            #region Contracts

            #endregion

            #region Initialization

            Type = type;

            #endregion
        }

        #endregion

        #region Properties

        public GroupType Type { get; }

        #endregion
    }
}
