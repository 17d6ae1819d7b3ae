// Stand-in for the automatic updater (not served by a package registry): it knows of no newer
// version, so every check reports that there is no update.
using System;
using Caliburn.Micro;

namespace AutoUpdater
{
    public class Updater : IDisposable
    {
        public Updater(IEventAggregator events)
        {
        }

        /// <summary>
        /// Looks for a newer version, on the user's request or on the timer; returns whether one
        /// was found.
        /// </summary>
        public bool CheckForUpdates(bool userRequested)
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}
