/*
 * Drives an export settings dialog on top of ExportModelViewModel. It receives aggregated events
 * only while active. Resetting to defaults first shows a comparison dialog and needs the user's
 * confirmation. Export asks before overwriting an existing target file, then applies the settings
 * and closes with a true result. Cancel closes with a false result.
 */
using Caliburn.Micro;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Models.Export;
using SpinFire.UI.Graphics.ViewModels;
using System.ComponentModel.Composition;

namespace SpinFire.ViewModels
{
    [Export(typeof(ExportViewModel))]
    public class ExportViewModel : ExportModelViewModel
    {
        private readonly IWindowManager windowManager;

        public ExportViewModel(IWindowManager windowManager, IEventAggregator events, ExportModel exportModel, bool onlyVisibleEnabled)
            : base(windowManager, events, exportModel, onlyVisibleEnabled)
        {
            this.windowManager = windowManager;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Paired with the Unsubscribe in OnDeactivate, so events reach this view model only
            // between activation and deactivation.
            this._events.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            this._events.Unsubscribe(this);

            base.OnDeactivate(close);
        }

        /// <inheritdoc />
        public override void ResetToDefault()
        {
            // The dialog shows the current settings against their defaults in Reset mode.
            // ShowDialog returns a nullable bool, so a null result counts as declined and leaves
            // the settings unchanged.
            var viewModel = new CompareSettingsDialogViewModel(
                this._events,
                this._exportModel.Prefix,
                this._exportModel.SettingsDisplayName,
                this._exportModel.GetSettingsCompareWithDefaultsList(this.GetSettingsByOptionName()),
                CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

            {
                if (this.windowManager.ShowDialog(viewModel) == true)
                {
                    base.ResetToDefault();
                }
            }
        }

        public void Export()
        {
            if (ZetaLongPaths.ZlpIOHelper.FileExists(this._exportModel.SaveFilePath))
            {
                // Answering No returns early, so nothing is applied and the dialog stays open.
                if (MessageBox.Show(string.Format(System.Windows.Application.Current.TryFindResource("FileExistsMessage").ToString(), this._exportModel.SaveFilePath, System.Environment.NewLine), System.Windows.Application.Current.TryFindResource("FileExistsDialog").ToString(), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
                {
                    return;
                }
            }

            // Settings are applied before TryClose(true), so the caller sees a true result only
            // after they are applied.
            this.ApplySettings();

            this.TryClose(true);
        }

        public void Cancel()
        {
            this.TryClose(false);
        }
    }
}
