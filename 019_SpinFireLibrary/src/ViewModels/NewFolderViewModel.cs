/*
 * Backs a dialog that asks for a new folder name inside a given directory. On OK it publishes the
 * combined path as a NewFolderMessage for subscribers of the event aggregator, then closes.
 */
using Caliburn.Micro;
using SpinFire.Common.Attributes;
using SpinFire.Common.Messages;
using System.Windows;
using SpinFire.Common.Properties;
using ZetaLongPaths;
using SpinFire.Library.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Library.Attributes;

namespace SpinFire.Library.ViewModels
{
    public sealed class NewFolderViewModel : ValidatingScreen<NewFolderViewModel>
    {
        private readonly IEventAggregator _events;
        private readonly string _currentDirectory;
        private string _folderName;

        /// <summary>
        /// Besides the attribute checks, the name must not match an existing directory under the
        /// current directory; typing the name of an existing subfolder makes this false.
        /// </summary>
        public bool NoValidationErrors => !HasErrorsByGroup() &&
                                            !ZlpIOHelper.DirectoryExists(ZlpPathHelper.Combine(this._currentDirectory, this._folderName));
        #region Properties
        [LocalizedRequired("NameRequired")]
        [FolderNameValidation("FolderNameIsInvalid", ValidateWhileDisabled = false)]
        public string FolderName
        {
            get { return this._folderName; }
            set
            {
                this._folderName = value;
                
                // The existence check depends on the name, so NoValidationErrors is re-raised on
                // every edit, before FolderName itself.
                this.NotifyOfPropertyChange(() => NoValidationErrors);
                this.NotifyOfPropertyChange(() => FolderName);
            }
        }
        #endregion

        #region Methods
        public void Ok()
        {
            // With a blank source folder nothing is published, yet the dialog still closes.
            if (!string.IsNullOrWhiteSpace(this._currentDirectory))
            {
                this._events.PublishOnUIThread(new NewFolderMessage(ZlpPathHelper.Combine(this._currentDirectory, this._folderName)));
            }

            this.TryClose();
        }
        #endregion

        #region CTOR
        public NewFolderViewModel(IEventAggregator events, string sourceFolder)
        {
            this._events = events;
            this._currentDirectory = sourceFolder;
            this._folderName = string.Empty;

            // The window title comes from the NewFolder application resource.
            this.DisplayName = Application.Current.TryFindResource("NewFolder").ToString();
        }
        #endregion
    }
}
