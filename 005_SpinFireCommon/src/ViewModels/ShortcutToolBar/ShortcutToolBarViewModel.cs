/*
 * Lets the user pick which measurement, physical property and note buttons appear on a shortcut
 * toolbar, with at most sixteen chosen. The constructor takes a clone of the given model, or the
 * standard workspace defaults, and builds the list of candidate buttons from several enums,
 * filtered by the model's workspace type. It then selects the candidates named in the model and
 * records a hash of the starting state. Toggling a candidate edits the model's list of button
 * names directly, and pending changes are found by comparing a fresh hash with the stored one.
 * Apply saves the model and moves that baseline, while Import and Export move the model to and
 * from a user-chosen file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Models.ShortcutToolBar;
using SpinFire.IO.Utilities;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels.ShortcutToolBar
{
    public class ShortcutToolBarViewModel : ValidatingScreen<ShortcutToolBarViewModel>
    {
        #region Properties And Fields

        /// <summary>
        /// Upper limit on selected buttons: UpdateToolBar drops the oldest name once the list goes
        /// above it, and NoValidationErrors is false while the count is above it.
        /// </summary>
        private const int MaxButtons = 16;

        /// <summary>
        /// Defaults for the model's workspace type, fetched once in the constructor and used only
        /// for the SettingsDifferFromDefaults comparison; ResetDefaults fetches its own separate
        /// instance.
        /// </summary>
        private readonly IO.Models.ShortcutToolBar.ShortcutToolBarModel defaultShortcutToolBarModel;
        /// <summary>
        /// Every button this workspace type can offer; whether a button is on the toolbar is held
        /// in each item's IsSelected flag.
        /// </summary>
        private BindableCollection<ShortcutToolBarItemViewModel> availableToolBarButtons;

        /// <summary>
        /// Hash of ShowOnLoad and the button name list, taken at the end of construction and after
        /// each successful Apply; HasPendingChanges compares against it.
        /// </summary>
        private int initialStateHash;
        /// <summary>
        /// Working model that UpdateToolBar, Import and ResetDefaults edit in place; Apply and
        /// Export save it.
        /// </summary>
        private IO.Models.ShortcutToolBar.ShortcutToolBarModel shortcutToolBarModel;
        public IO.Models.ShortcutToolBar.ShortcutToolBarModel ShortcutToolBarModel
        {
            get => shortcutToolBarModel;
            private set => shortcutToolBarModel = value;
        }

        /// <summary>
        /// False when any validation group has errors, when no button is selected, or when more
        /// than sixteen are selected; for example seventeen selected gives false.
        /// </summary>
        public bool NoValidationErrors => !HasErrorsByGroup() && ToolBarButtons.Any() && ToolBarButtons.Count <= MaxButtons;

        /// <summary>
        /// Reads and writes straight through to the model, then raises change notices for the
        /// derived properties that depend on it.
        /// </summary>
        public bool ShowOnLoad
        {
            get
            {
                return ShortcutToolBarModel.ShowOnLoad;
            }
            set
            {
                ShortcutToolBarModel.ShowOnLoad = value;
                NotifyOfPropertyChange(() => ShowOnLoad);
                NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
                NotifyOfPropertyChange(() => HasPendingChanges);
                NotifyOfPropertyChange(() => IsCancel);
            }
        }

        public BindableCollection<ShortcutToolBarItemViewModel> AvailableToolBarButtons
        {
            get => availableToolBarButtons;

            // Notices go out only when a different collection instance is assigned; the
            // constructor sets the field directly and so raises none.
            set
            {
                if (availableToolBarButtons != value)
                {
                    availableToolBarButtons = value;
                    NotifyOfPropertyChange(() => AvailableToolBarButtons);
                    NotifyOfPropertyChange(() => NoValidationErrors);
                    NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read, in the order of AvailableToolBarButtons rather than the order of
        /// names in the model's list.
        /// </summary>
        public List<ShortcutToolBarItemViewModel> ToolBarButtons => AvailableToolBarButtons.Where(model => model.IsSelected == true).ToList();

        /// <summary>
        /// Recomputes the hash on every read, so any change to ShowOnLoad, the number of names or
        /// the names themselves is weighed against the last saved baseline.
        /// </summary>
        public bool HasPendingChanges => initialStateHash != CalculateHash();

        public bool IsCancel => HasPendingChanges;

        /// <summary>
        /// True when the number of names differs, ShowOnLoad differs, or any current name is
        /// missing from the defaults; order is ignored, so defaults {A, B} against current {B, A}
        /// gives false.
        /// </summary>
        public bool SettingsDifferFromDefaults => 
            ShortcutToolBarModel.ShortcutToolBarButtons.Count != defaultShortcutToolBarModel.ShortcutToolBarButtons.Count 
            || ShortcutToolBarModel.ShowOnLoad != defaultShortcutToolBarModel.ShowOnLoad 
            || ShortcutToolBarModel.ShortcutToolBarButtons.Any(IsNotInDefaults);

        #endregion

        #region Methods

        /// <summary>
        /// With reset, every candidate is deselected first so that no stale selection survives;
        /// then each name in the model selects a candidate whose name matches exactly and
        /// case-sensitively. Names with no candidate select nothing, but they stay in the model's
        /// list.
        /// </summary>
        private void InitializeFromModel(IO.Models.ShortcutToolBar.ShortcutToolBarModel model, bool reset = false)
        {
            if (reset)
            {
                AvailableToolBarButtons.Apply(item => item.IsSelected = false);
            }

            foreach (var button in model.ShortcutToolBarButtons)
            {
                // The break stops after the first match, so a name selects at most one candidate.
                foreach (var container in AvailableToolBarButtons.Where(item => string.Equals(button, item.Name)))
                {
                    container.IsSelected = true;
                    break;
                }
            }

            // Assigned through the property so that its change notices fire.
            ShowOnLoad = model.ShowOnLoad;

            NotifyOfPropertyChange(() => ToolBarButtons);
            NotifyOfPropertyChange(() => AvailableToolBarButtons);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// Feeds ShowOnLoad, then the name count and each name in list order, into the hasher; when
        /// the list is null only ShowOnLoad is hashed.
        /// </summary>
        private int CalculateHash()
        {
            using (var hasher = new Hasher())
            {
                hasher.Hash(ShowOnLoad);

                var buttons = ShortcutToolBarModel.ShortcutToolBarButtons;
                if (buttons != null)
                {
                    hasher.Hash(buttons.Count);
                    foreach (var button in buttons)
                    {
                        hasher.Hash(button);
                    }
                }

                // The hasher is turned into the int result as the return value is evaluated,
                // before the using block disposes it.
                return hasher;
            }
        }

        #endregion

        #region Constructors And Destructors

        public ShortcutToolBarViewModel(IO.Models.ShortcutToolBar.ShortcutToolBarModel model = null)
        {
            // Sets the screen's display name.
            this.SetDisplayName("ShortcutToolBar");

            // Default setup on new
            ShortcutToolBarModel = model == null ? 
                ShortcutToolBarUtilities.GetDefaultShortcutToolBarViews(ShortcutToolBarModel.ShortcutToolBarType.StandardUserWorkspace) : 
                model.Clone();

            // Assigned to the field so that no change notices go out while the list is built;
            // every Add below goes into this collection.
            availableToolBarButtons = new BindableCollection<ShortcutToolBarItemViewModel>();
            
            // Lists
            var dims = typeof(ShortcutToolBarUtilities.LinearMeasurement);
            // Linear measurements other than Null, each item given its enum value and enum type; a
            // couple of workspace types then exclude some of them.
            foreach (var measurement in Enum.GetValues(dims).Cast<ShortcutToolBarUtilities.LinearMeasurement>().Where(m => m != ShortcutToolBarUtilities.LinearMeasurement.Null))
            {
                // The standard user workspace hides Curve, Burden and StationDiameter.
                if (ShortcutToolBarModel.Type == IO.Models.ShortcutToolBar.ShortcutToolBarModel.ShortcutToolBarType.StandardUserWorkspace
                    && (measurement == ShortcutToolBarUtilities.LinearMeasurement.Curve
                    || measurement == ShortcutToolBarUtilities.LinearMeasurement.Burden
                    || measurement == ShortcutToolBarUtilities.LinearMeasurement.StationDiameter))
                {
                    continue;
                }

                // The nesting workspace hides the material length, overhang, oversize and minimum
                // tool distance buttons, while other types keep all of them.
                if (ShortcutToolBarModel.Type == IO.Models.ShortcutToolBar.ShortcutToolBarModel.ShortcutToolBarType.NestingWorkspace
                    && (measurement == ShortcutToolBarUtilities.LinearMeasurement.MaterialLength
                    || measurement == ShortcutToolBarUtilities.LinearMeasurement.Overhang
                    || measurement == ShortcutToolBarUtilities.LinearMeasurement.OversizeLeft
                    || measurement == ShortcutToolBarUtilities.LinearMeasurement.OversizeRight
                    || measurement == ShortcutToolBarUtilities.LinearMeasurement.OversizeAll
                    || measurement == ShortcutToolBarUtilities.LinearMeasurement.MinimumToolDistance))
                {
                    continue;
                }

                AvailableToolBarButtons.Add(new ShortcutToolBarItemViewModel(measurement, dims));
            }

            // The standard workspace adds advanced measurements without Null, every physical
            // property, and all notes except Null, C, D, NoteM and NoteF. Every other type gets
            // only those four notes.
            if (ShortcutToolBarModel.Type == IO.Models.ShortcutToolBar.ShortcutToolBarModel.ShortcutToolBarType.StandardUserWorkspace)
            {
                dims = typeof(ShortcutToolBarUtilities.AdvancedMeasurement);
                foreach (var measurement in Enum.GetValues(dims).Cast<ShortcutToolBarUtilities.AdvancedMeasurement>().Where(m => m != ShortcutToolBarUtilities.AdvancedMeasurement.Null))
                {
                    AvailableToolBarButtons.Add(new ShortcutToolBarItemViewModel(measurement, dims));
                }

                dims = typeof(ShortcutToolBarUtilities.PhysicalProperty);
                foreach (var measurement in Enum.GetValues(dims).Cast<ShortcutToolBarUtilities.PhysicalProperty>())
                {
                    AvailableToolBarButtons.Add(new ShortcutToolBarItemViewModel(measurement, dims));
                }

                dims = typeof(ShortcutToolBarUtilities.Note);
                foreach (var measurement in Enum.GetValues(dims).Cast<ShortcutToolBarUtilities.Note>().Where(
                    m => m != ShortcutToolBarUtilities.Note.Null
                    && m != ShortcutToolBarUtilities.Note.C
                    && m != ShortcutToolBarUtilities.Note.D
                    && m != ShortcutToolBarUtilities.Note.NoteM
                    && m != ShortcutToolBarUtilities.Note.NoteF))
                {
                    AvailableToolBarButtons.Add(new ShortcutToolBarItemViewModel(measurement, dims));
                }
            }
            else
            {
                dims = typeof(ShortcutToolBarUtilities.Note);
                var notes = new List<ShortcutToolBarUtilities.Note> { ShortcutToolBarUtilities.Note.C, ShortcutToolBarUtilities.Note.D, ShortcutToolBarUtilities.Note.NoteM, ShortcutToolBarUtilities.Note.NoteF };
                // Filtering Enum.GetValues keeps the enum's value order rather than the order of
                // the notes list.
                foreach (var measurement in Enum.GetValues(dims).Cast<ShortcutToolBarUtilities.Note>().Where(m => notes.Contains(m)))
                {
                    AvailableToolBarButtons.Add(new ShortcutToolBarItemViewModel(measurement, dims));
                }
            }

            // Radial measurements other than Null are offered for every workspace type.
            dims = typeof(ShortcutToolBarUtilities.RadialMeasurement);
            foreach (var measurement in Enum.GetValues(dims).Cast<ShortcutToolBarUtilities.RadialMeasurement>().Where(m => m != ShortcutToolBarUtilities.RadialMeasurement.Null))
            {
                AvailableToolBarButtons.Add(new ShortcutToolBarItemViewModel(measurement, dims));
            }

            dims = typeof(ShortcutToolBarUtilities.AngularMeasurement);
            // Angular measurements other than Null; the standard workspace drops TrailingAngle,
            // and the nesting workspace drops the leading, deflection, relative deflection, twist
            // and taper buttons.
            foreach (var measurement in Enum.GetValues(typeof(ShortcutToolBarUtilities.AngularMeasurement)).Cast<ShortcutToolBarUtilities.AngularMeasurement>().Where(m => m != ShortcutToolBarUtilities.AngularMeasurement.Null))
            {
                if (ShortcutToolBarModel.Type == IO.Models.ShortcutToolBar.ShortcutToolBarModel.ShortcutToolBarType.StandardUserWorkspace 
                    && measurement == ShortcutToolBarUtilities.AngularMeasurement.TrailingAngle)
                {
                    continue;
                }

                if (ShortcutToolBarModel.Type == IO.Models.ShortcutToolBar.ShortcutToolBarModel.ShortcutToolBarType.NestingWorkspace
                    && (measurement == ShortcutToolBarUtilities.AngularMeasurement.LeadingAngle
                    || measurement == ShortcutToolBarUtilities.AngularMeasurement.DeflectionAngle
                    || measurement == ShortcutToolBarUtilities.AngularMeasurement.RelativeDeflectionAngle
                    || measurement == ShortcutToolBarUtilities.AngularMeasurement.Twist
                    || measurement == ShortcutToolBarUtilities.AngularMeasurement.TaperAngle))
                {
                    continue;
                }

                AvailableToolBarButtons.Add(new ShortcutToolBarItemViewModel(measurement, dims));
            }

            // These steps must run after the candidate list is complete: the defaults depend on
            // the model's Type, selection needs the candidates to exist, and the hash is taken
            // last so that a freshly opened dialog has no pending changes.
            defaultShortcutToolBarModel = ShortcutToolBarUtilities.GetDefaultShortcutToolBarViews(ShortcutToolBarModel.Type);
            InitializeFromModel(ShortcutToolBarModel);

            initialStateHash = CalculateHash();

            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => NoValidationErrors);
        }

        /// <summary>
        /// Case-sensitive, exact match against the default names.
        /// </summary>
        private bool IsNotInDefaults(string button) => !defaultShortcutToolBarModel.ShortcutToolBarButtons.Any(model => string.Equals(button, model));

        #endregion

        #region Methods

        /// <summary>
        /// Escape closes the window through TryClose(false).
        /// </summary>
        public void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Closes without a prompt when nothing has changed since the last save. Cancel keeps the
        /// window open, Yes saves through Apply first, and No lets it close with the edits unsaved.
        /// </summary>
        public void OnClosing(CancelEventArgs args)
        {
            if (!HasPendingChanges)
            {
                return;
            }

            var result = MessageBox.Show(
                Application.Current.TryFindResource("SaveChangesConfirmation").ToString(),
                Application.Current.TryFindResource("Close").ToString(),
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);
            if (result == MessageBoxResult.Cancel)
            {
                args.Cancel = true;
                return;
            }

            if (result == MessageBoxResult.Yes)
            {
                Apply();
            }
        }

        /// <summary>
        /// A blank path means the save dialog was dismissed, so nothing is written. Save takes the
        /// path by ref, so the error message shows the path as Save left it.
        /// </summary>
        public void Export()
        {
            var filePath = FileFolderPicker.SaveFile(
                Application.Current.TryFindResource("ShortcutToolBar").ToString(),
                null,
                null,
                FileFiltersUtilities.ExportDataFilter,
                Application.Current.TryFindResource("SaveAsDialog").ToString());
            if (!string.IsNullOrWhiteSpace(filePath) &&
                !ShortcutToolBarUtilities.Save(ShortcutToolBarModel, "Version", ApplicationProperties.StringVersion, ref filePath, out var error))
            {
                MessageBox.Show(new ErrorData(string.Format(Application.Current.TryFindResource("FailedToExportFile").ToString(), filePath) + Environment.NewLine + error.Message, error.Details));
            }
        }

        /// <summary>
        /// Loads a model for the current workspace type. On failure it shows the loader's message,
        /// or a generic wrong-format text when that message is blank.
        /// </summary>
        public void Import()
        {
            var title = Application.Current.TryFindResource("Import").ToString();
            var filePath = FileFolderPicker.OpenFile(null, null, FileFiltersUtilities.MaterialImportFilter, title);

            if (string.IsNullOrEmpty(filePath)) return;

            if (!ShortcutToolBarUtilities.Load(ShortcutToolBarModel.Type, ref filePath, out var model, out var error))
            {
                var message = string.Format(Application.Current.TryFindResource("FailedToImportFile").ToString(), filePath) ?? "";
                message = string.IsNullOrWhiteSpace(error.Message) ?
                    string.Format("{0}{1}{2}", message, Environment.NewLine, Application.Current.TryFindResource("WrongFileFormatOrMissingData")) :
                    message + Environment.NewLine + error.Message;
                MessageBox.Show(new ErrorData(message, error.Details));
                return;
            }

            // prev holds the imported names and existing holds the current ones; the overwrite
            // question is asked only when at least one imported name matches a current name
            // ignoring case.
            var prev = model.ShortcutToolBarButtons;
            var existing = ShortcutToolBarModel.ShortcutToolBarButtons;
            var dialogResult = MessageBoxResult.None;
            if (prev.Any(button => existing.Any(original => original.Equals(button, StringComparison.CurrentCultureIgnoreCase))))
            {
                dialogResult = MessageBox.Show(
                Application.Current.TryFindResource("ImportShortcutToolBarOverwriteExisting").ToString(),
                Application.Current.TryFindResource("ImportShortcutToolBar").ToString(),
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question);
            }

            // With imported {"a", "X"} and current {"A", "B"}, Yes gives {"a", "X", "B"}, keeping
            // the imported spelling, and No gives {"A", "X", "B"}, keeping the current spelling.
            // When no names overlap, nothing is asked and the type's default buttons are appended
            // to the imported list instead of the current ones.
            switch (dialogResult)
            {
                case MessageBoxResult.Yes:
                    foreach (var m in existing)
                    {
                        if (!prev.Any(original => original.Equals(m, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            prev.Add(m);
                        }
                    }

                    break;
                case MessageBoxResult.No:
                    // Every case-insensitive match in the imported list is replaced by the current
                    // spelling; a current name with no match is appended.
                    for (int i = 0; i < existing.Count; i++)  
                    {
                        var current = existing[i];
                        bool found = false;
                        for (int j = 0; j < prev.Count; j++)
                        {
                            if (prev[j].Equals(current, StringComparison.CurrentCultureIgnoreCase))
                            {
                                prev[j] = current;
                                found = true;
                            }
                        }
                        if (!found)
                        {
                            prev.Add(current);
                        }
                    }

                    break;
                case MessageBoxResult.Cancel:
                    return;
                case MessageBoxResult.None:
                    prev.AddRange(ShortcutToolBarUtilities.GetDefaultShortcutToolBarViews(ShortcutToolBarModel.Type).ShortcutToolBarButtons);
                    break;
            }

            // The list is replaced in place and then reselected with reset. The sixteen-button cap
            // is not applied here, so a longer list leaves NoValidationErrors false.
            ShortcutToolBarModel.ShortcutToolBarButtons.Clear();
            ShortcutToolBarModel.ShortcutToolBarButtons.AddRange(prev);
            InitializeFromModel(ShortcutToolBarModel, true);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);  // This one is not relevant before import
        }

        /// <summary>
        /// Passes a null path so that Save picks the destination. On failure Save's error details
        /// are replaced by a message that names the resulting path, and the baseline is left as it
        /// was, so the changes stay pending.
        /// </summary>
        public void Apply()
        {
            string filePath = null;
            if (!ShortcutToolBarUtilities.Save(ShortcutToolBarModel, "Version", ApplicationProperties.StringVersion, ref filePath, out var error))
            {
                error = new ErrorData(string.Format(Application.Current.TryFindResource("FailedToSaveFile").ToString(), filePath), "");
                MessageBox.Show(error);
                return;
            }

            // Moving the baseline to the saved state clears HasPendingChanges.
            initialStateHash = CalculateHash();
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        public void CloseWindow()
        {
            TryClose(false);
        }

        /// <summary>
        /// Apply runs before the close request, so after a successful save HasPendingChanges is
        /// false and OnClosing returns without asking.
        /// </summary>
        public void Ok()
        {
            Apply();
            TryClose(true);
        }

        /// <summary>
        /// Expects the item's IsSelected to be already toggled and adds or removes its name to
        /// match. Remove takes out only the first matching name.
        /// </summary>
        public void UpdateToolBar(ShortcutToolBarItemViewModel item)
        {
            if (item.IsSelected)
            {
                ShortcutToolBarModel.ShortcutToolBarButtons.Add(item.Name);
            }
            else
            {
                ShortcutToolBarModel.ShortcutToolBarButtons.Remove(item.Name);
            }

            // With sixteen names, selecting a seventeenth makes the count 17, so the oldest name
            // (first in the list) is removed, its candidate is deselected, and the count is back
            // to sixteen.
            if (ShortcutToolBarModel.ShortcutToolBarButtons.Count > MaxButtons)
            {
                var first = ShortcutToolBarModel.ShortcutToolBarButtons.FirstOrDefault();
                ShortcutToolBarModel.ShortcutToolBarButtons.Remove(first);

                var deselect = AvailableToolBarButtons.FirstOrDefault(model => string.Equals(first, model.Name));
                if (deselect != null)
                {
                    deselect.IsSelected = false;
                }
            }

            NotifyOfPropertyChange(() => ToolBarButtons);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// Replaces the working model with fresh defaults for the same type and reselects with
        /// reset. The baseline hash is unchanged, so HasPendingChanges still measures the
        /// difference from the last save.
        /// </summary>
        public void ResetDefaults()
        {
            ShortcutToolBarModel = ShortcutToolBarUtilities.GetDefaultShortcutToolBarViews(ShortcutToolBarModel.Type);

            InitializeFromModel(ShortcutToolBarModel, true);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        #endregion
    }
}
