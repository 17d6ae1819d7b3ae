/*
 * Base message with two settable flags, undoing and redoing, both false after construction.
 */
namespace SpinFire.Common.Messages
{
    public class UndoRedoBaseMessage
    {
        public bool IsUndoing { get; set; }
        public bool IsRedoing { get; set; }

        public UndoRedoBaseMessage()
        {
            IsUndoing = false;
            IsRedoing = false;
        }
    }
}
