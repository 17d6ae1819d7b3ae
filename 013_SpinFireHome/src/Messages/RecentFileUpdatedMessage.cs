/*
 * Empty notification, published after a recent file's thumbnail has been replaced.
 */
namespace SpinFire.Home.Messages
{
    public class RecentFileUpdatedMessage
    {
    }
}
