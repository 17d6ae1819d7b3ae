/*
 * Pairs a title with an unsigned count as two settable properties; the constructor assigns both
 * through those properties.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class TitleCount
    {
        string title_;
        ulong count_;

        public string Title { get { return title_; } set { title_ = value; } }
        public ulong Count { get { return count_; } set { count_ = value; } }

        public TitleCount(string title, ulong count)
        {
            Title = title;
            Count = count;
        }
    }
}
