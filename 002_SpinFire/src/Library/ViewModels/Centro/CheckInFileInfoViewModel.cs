/*
 * Backs a dialog that shows one file name and closes with a positive result when Ok is invoked.
 * Its title comes from the CheckInFileInfoHeader application resource.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Utilities;
using System.Windows;

namespace SpinFire.Library.ViewModels.Centro
{
    public sealed class CheckInFileInfoViewModel : ValidatingScreen<CheckInFileInfoViewModel>
    {
        private string fileName;

        public string FileName
        {
            get => fileName;
            set
            {
                fileName = value;
                NotifyOfPropertyChange(() => FileName);
            }
        }

        public void Ok()
        {
            TryClose(true);
        }

        public CheckInFileInfoViewModel(string fileName)
        {
            // Sets the field directly, so no change notification is raised before a view is bound.
            this.fileName = fileName;
            DisplayName = Application.Current.TryFindResource("CheckInFileInfoHeader").ToString();
        }
    }
}
