/*
 * A Caliburn.Micro screen that offers actions on one recent file: log in and load it, load it
 * locally, or remove it from the list. Both load paths set the file's IsLoadedLocally flag, then
 * call LoadFile, which loads the file and closes the screen. Removal is published through the
 * event aggregator before closing.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using SpinFire.Common.Utilities;
using SpinFire.Common.Messages;
using SpinFire.Home.Messages;

namespace SpinFire.Home.ViewModels
{
    public class RecentCentroFileOptionsViewModel : Screen
    {
        /// <summary>
        /// Raises StaticPropertyChanged with a null sender, so bindings to static properties such
        /// as CanLogin read their value again.
        /// </summary>
        private static void SetStaticProperty<t>(Expression<Func<t>> property)
        {
            var h = StaticPropertyChanged;
            if (h != null) h(null, property.ToPropertyChangedEventArgs());
        }

        private readonly IEventAggregator _events;
        public static event System.ComponentModel.PropertyChangedEventHandler StaticPropertyChanged;

        private RecentFileViewModel _recentFile;
        public RecentFileViewModel RecentFile { get { return _recentFile; } set { _recentFile = value; } }
        public static Boolean CanLogin { get { return !ApplicationProperties.IsVisualize; } }

        public void OpenLogin()
        {
            // The login message is published before any check, so it goes out even when the file
            // is not connected or not in the current centro.
            _events.PublishOnUIThread(new OpenLoginMessage());
            if (!RecentFile.IsConnected)
                return;
            if (!RecentFile.IsInCurrentCentro)
            {
                MessageBox.Show(System.Windows.Application.Current.TryFindResource("NotInCurrentCentro").ToString(),
                    System.Windows.Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                // After the error box, listeners are told to refresh CanLogin; the screen stays
                // open and nothing is loaded.
                SetStaticProperty(() => CanLogin);
                return;
            }
            RecentFile.IsLoadedLocally = false;
            LoadFile();
        }

        public void RemoveFile()
        {
            _events.PublishOnUIThread(new RemoveRecentFileMessage(RecentFile));
            TryClose();
        }

        public void LoadFileLocally()
        {
            RecentFile.IsLoadedLocally = true;
            LoadFile();    
        }

        /// <summary>
        /// Callers set IsLoadedLocally before calling this.
        /// </summary>
        public void LoadFile()
        {
            RecentFile.LoadFile();
            TryClose();
        }

        public RecentCentroFileOptionsViewModel(RecentFileViewModel recentFile, IEventAggregator events)
        {
            RecentFile = recentFile;
            _events = events;
        }
    }
}
