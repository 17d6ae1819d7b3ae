/*
 * Names an updated section plane by integer index, stored unchecked.
 */
namespace SpinFire.Graphics.Messages
{
    public class SectionPlaneUpdatedMessage
    {
        private readonly int _index;
        public int Index => _index;
        public SectionPlaneUpdatedMessage(int index)
        {
            this._index = index;
        }
    }
}
