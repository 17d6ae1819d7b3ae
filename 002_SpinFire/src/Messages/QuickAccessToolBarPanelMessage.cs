/*
 * Wraps one action kind from a fixed enumeration, chosen at construction and readable but not
 * changeable from outside the class.
 */
namespace SpinFire.Messages
{
    public class QuickAccessToolBarPanelMessage
    {
        /// <summary>
        /// Members take implicit values from zero in declared order, so inserting one shifts the
        /// numbers of all that follow.
        /// </summary>
        public enum MessageType
        {
            New2DDocument,
            New3DDocument,
            OpenFile,
            OpenFileWithLowPreset,
            OpenFileWithBalancedPreset,
            OpenFileWithHighPreset,
            OpenFileWithHighestPreset,
            LoadOnlyAssemblyTree,
            ImportDialog,
            SaveFile,
            EmailDocument,
            PrintDocument,
            PrintRegion,
            NewSnapshot,
            TakeSnapshot,
            InsertSnapshot,
            Help,
            Undo,
            Redo,
            SettingsUpdated
        }

        public MessageType Type { get; private set; }

        public QuickAccessToolBarPanelMessage(MessageType type)
        {
            Type = type;
        }
    }
}
