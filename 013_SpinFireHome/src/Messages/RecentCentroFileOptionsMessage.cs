/*
 * Carries one RecentFileViewModel; RecentFileViewModel.Load publishes it instead of opening the
 * file when CanFileBeLoaded is false.
 */
using SpinFire.Home.ViewModels;

namespace SpinFire.Home.Messages
{
    public class RecentCentroFileOptionsMessage
    {
        private readonly RecentFileViewModel _recentFile;

        public RecentFileViewModel RecentFile { get { return _recentFile; } }

        public RecentCentroFileOptionsMessage(RecentFileViewModel recentFile)
        {
            _recentFile = recentFile;
        }

    }
}
