/*
 * Carries the RecentFileViewModel to drop from the recent list; published only after the user
 * answers Yes, either in RemoveFromList or when IsExisted finds the file missing.
 */
using SpinFire.Home.ViewModels;

namespace SpinFire.Home.Messages
{
    public class RemoveRecentFileMessage
    {
        #region Members
        private readonly RecentFileViewModel _recentFile;
        #endregion

        #region Properties
        public RecentFileViewModel RecentFile => _recentFile;
        #endregion

        #region Ctor
        public RemoveRecentFileMessage(RecentFileViewModel recentFile)
        {
            _recentFile = recentFile;
        }
        #endregion
    }
}
