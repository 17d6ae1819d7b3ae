/*
 * Keeps the print-preview settings (printer, copy count, paper size, margins and orientation) and
 * pushes each change onto the selected PrinterViewModel. It also keeps a per-printer record in a
 * StoredPrinterProperties list. The constructor runs in a fixed order: it loads printers, builds
 * the margin presets, fills the paper sizes, then restores the stored list and applies the current
 * printer's stored record. Setters call the private Select… and SetOrientation helpers, which
 * update the field, the printer and the current record together. Listeners learn of any change
 * that needs the preview redrawn through PrinterSettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Caliburn.Micro;
using SpinFire.Common.Comparers;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Viewer.Properties;
using SpinFire.Viewer.Utilities;
using PrintUtilities = SpinFire.Viewer.Utilities.PrintUtilities;
using Application = System.Windows.Application;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Most Select… helpers and SetOrientation write through _selectedPrinter without a null check,
    /// so they expect a printer to be selected.
    /// </summary>
    public class PrintPreviewOptionsViewModel : PropertyChangedBase
    {
        private PageOrientation orientation;
        private PrinterViewModel _selectedPrinter;
        private PrintMarginsViewModel _selectedMargins;
        private PaperSize _selectedPaperSize;
        /// <summary>
        /// Per-printer records with the most recently selected printer at index 0;
        /// GetStoredPrinterPropertiesAsString serializes this list.
        /// </summary>
        private List<StoredPrinterProperties> storedPropertiesList;
        /// <summary>
        /// Record for the selected printer, or null; every selection helper also writes its value
        /// into it when it is set.
        /// </summary>
        private StoredPrinterProperties storedPrinterProperties;
        private BindableCollection<PaperSize> _paperSizes;
        private BindableCollection<PrintMarginsViewModel> _printMargins;

        /// <summary>
        /// Raised when the preview must be redrawn; helpers called with redrawDocument false leave
        /// raising it to their caller so one batch of changes raises it once.
        /// </summary>
        public event EventHandler PrinterSettingsChanged;

        public string GetStoredPrinterPropertiesAsString
        {
            get => StoredPrinterProperties.GetStoredPrinterPropertiesAsString(storedPropertiesList);
        }

        public int CopyCount
        {
            get => SelectedPrinter.CopiesCount;
            set => SelectedPrinter.CopiesCount = value;
        }

        public int MaxCopyCount
        {
            // When the printer reports no limit, this falls back to 32767, the largest Int16
            // value.
            get => SelectedPrinter.PrintCapabilities.MaxCopyCount ?? 32767;
        }

        public List<PrinterViewModel> InstalledPrinters { get; private set; }

        public PrinterViewModel SelectedPrinter
        {
            get => _selectedPrinter;
            set
            {
                // The copy count carries over from the previous printer to the new one, even when
                // the same printer is assigned again.
                if (_selectedPrinter != null) value.CopiesCount = _selectedPrinter.CopiesCount;
                if (_selectedPrinter != value)
                {
                    _selectedPrinter = value;
                    // The old printer's record is cleared first so the helpers below don't write
                    // the new printer's values into it.
                    storedPrinterProperties = null;

                    // A4 is requested first; RefreshPaperSizes falls back to the printer's default
                    // kind, which is why a default paper size is required here.
                    if (_selectedPrinter?.DefaultPaperSize != null)
                        RefreshPaperSizes(_selectedPrinter, PaperKind.A4);

                    if (PrintMargins != null)
                    {
                        if (_selectedPrinter?.Margins != null)
                        {
                            // Preset margins are matched by their name string rather than by
                            // reference; when no preset's name matches, a Custom entry wrapping
                            // the printer's margins is built but not added to PrintMargins.
                            var paperSizeName = GetPaperSizeName(_selectedPrinter?.Margins);
                            var selectedMargins = PrintMargins.FirstOrDefault(margin => GetPaperSizeName(margin.Margins) == paperSizeName);

                            // If it's null - it's custom margins
                            selectedMargins ??= new PrintMarginsViewModel(PrintMarginsModel.PrintMarginsType.Custom, _selectedPrinter?.Margins);

                            SelectMargins(selectedMargins, false);
                        }
                        else
                        {
                            // When the printer has no margins, the Normal preset is used.
                            var selectedMargins = PrintMargins.FirstOrDefault(margin => margin.Type == PrintMarginsModel.PrintMarginsType.Normal);
                            SelectMargins(selectedMargins, false);
                        }
                    }

                    // The printer's own orientation is taken before any stored record is applied.
                    SetOrientation(PrintUtilities.GetConvertedPageOrientation(_selectedPrinter?.Orientation), false);

                    // The constructor's first selection runs with an empty list, so it records the
                    // default printer from its current values.
                    if (_selectedPrinter != null && storedPropertiesList != null)
                    {
                        var printerName = StoredPrinterProperties.GetPrinterName(_selectedPrinter);
                        storedPrinterProperties = storedPropertiesList.Find(p => p.PrinterName == printerName);

                        if (storedPrinterProperties == null) // Printer list doesn't have this printer
                        {
                            storedPrinterProperties = new StoredPrinterProperties(printerName, orientation, _selectedPaperSize, _selectedMargins?.Margins);
                            // A printer with no record gets one built from the values just
                            // applied, placed at the front.
                            storedPropertiesList.Insert(0, storedPrinterProperties);
                        }
                        else // Printer list has this printer - move it to the default position
                        {
                            // Remove then Insert(0) moves the existing record to the front, then
                            // its stored paper, margins and orientation replace the printer's
                            // values without a redraw.
                            storedPropertiesList.Remove(storedPrinterProperties);
                            storedPropertiesList.Insert(0, storedPrinterProperties);

                            SelectPaperAndMarginsAndOrientation(false);
                        }
                    }
                    else
                    {
                        storedPrinterProperties = null;
                    }

                    NotifyOfPropertyChange(() => SelectedPrinter);
                    // One redraw notice covers all the changes made above.
                    PrinterSettingsChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public PageOrientation Orientation
        {
            get => orientation;
            set => SetOrientation(value, true);
        }

        public BindableCollection<PaperSize> PaperSizes
        {
            get => _paperSizes;
            private set => _paperSizes = value;
        }

        public PaperSize SelectedPaperSize
        {
            get => _selectedPaperSize;
            set => SelectPaperSize(value, true);
        }

        public PrintMarginsViewModel SelectedMargins
        {
            get => _selectedMargins;
            set => SelectMargins(value, true);
        }

        public BindableCollection<PrintMarginsViewModel> PrintMargins
        {
            get => _printMargins;
            private set => _printMargins = value;
        }

        private static string GetPaperSizeName(PaperSize paperSize) => StoredPrinterProperties.GetPaperSizeName(paperSize);

        private static string GetPaperSizeName(Margins margins) => StoredPrinterProperties.GetMarginsName(margins);

        /// <summary>
        /// Rebuilds the four presets, then parses the saved margins string. A Custom result is
        /// appended, and the entry whose type matches the parsed type is selected. For example,
        /// "Normal" selects the Normal preset with no Custom entry added.
        /// </summary>
        private void RefreshPrintMargins(string printMargins)
        {
            var printMargins_ = new BindableCollection<PrintMarginsViewModel>
                                {
                                    new PrintMarginsViewModel(PrintMarginsModel.PrintMarginsType.Normal),
                                    new PrintMarginsViewModel(PrintMarginsModel.PrintMarginsType.Wide),
                                    new PrintMarginsViewModel(PrintMarginsModel.PrintMarginsType.Moderate),
                                    new PrintMarginsViewModel(PrintMarginsModel.PrintMarginsType.Narrow)
                                };

            PrintMargins = printMargins_;

            var customPrintMargins = new PrintMarginsViewModel(printMargins);
            if (customPrintMargins.Type.Equals(PrintMarginsModel.PrintMarginsType.Custom)) // PrintMargins has custom margins
                PrintMargins.Add(customPrintMargins);

            SelectMargins(PrintMargins.First(pm => pm.Type.Equals(customPrintMargins.Type)), false);
        }

        /// <summary>
        /// The list starts empty so the first SelectedPrinter assignment adds a record for the
        /// default printer.
        /// </summary>
        private void RefreshPrinters()
        {
            storedPropertiesList = new List<StoredPrinterProperties>();
            InstalledPrinters = PrintUtilities.GetInstalledPrinters();

            // SelectedPrinter should always be the default printer (by now)
            SelectedPrinter = PrintUtilities.GetDefaultPrinter(InstalledPrinters);
        }

        /// <summary>
        /// The existing collection is cleared and refilled rather than replaced, so bound views
        /// keep the same instance. Sizes are sorted with PaperSizeGroupComparer. The first size
        /// whose Kind equals pageOrientationKind is selected; when none does, the size matching the
        /// printer's default Kind is selected. If no size matches that either, the current
        /// selection stays, because SelectPaperSize ignores null.
        /// </summary>
        private void RefreshPaperSizes(PrinterViewModel printerModel, PaperKind pageOrientationKind)
        {
            if (PaperSizes == null)
            {
                PaperSizes = new BindableCollection<PaperSize>();
            }
            else
            {
                PaperSizes.Clear();
            }

            if (printerModel != null)
            {
                var selectedPaperSizeWasFoundAmongPrinterSizes = false;
                var paperSizesList = printerModel.PaperSizes.Cast<PaperSize>().ToList();
                paperSizesList.Sort(PaperSizeGroupComparer.Instance);

                foreach (var paperSize in paperSizesList)
                {
                    PaperSizes.Add(paperSize);

                    // Only the first match is selected; later sizes of the same kind are still
                    // listed.
                    if (!selectedPaperSizeWasFoundAmongPrinterSizes && pageOrientationKind.Equals(paperSize.Kind))
                    {
                        selectedPaperSizeWasFoundAmongPrinterSizes = true;
                        SelectPaperSize(paperSize, false);
                    }
                }

                if (!selectedPaperSizeWasFoundAmongPrinterSizes)
                {
                    // Select the printer's default paper size
                    SelectPaperSize(PaperSizes.FirstOrDefault(p => p.Kind.Equals(printerModel.DefaultPaperSize.Kind)), false);
                }
            }

            NotifyOfPropertyChange(() => PaperSizes);
        }

        /// <summary>
        /// A margin set the printer rejects is not dropped. The user is warned, and the rejected
        /// values go into the Custom entry, which becomes the selection. Either way the chosen
        /// margins are written to the printer and to the current record as a name string.
        /// </summary>
        private void SelectMargins(PrintMarginsViewModel margins, bool redrawDocument)
        {
            // Validation works on a clone, so the preset's own Margins object is never the one
            // stored in the Custom entry.
            var candidateMargins = (Margins)margins.Margins.Clone();

            var marginsCorrect = _selectedPrinter.ValidateMargins(candidateMargins);

            if (marginsCorrect)
            {
                _selectedMargins = margins;
            }
            else
            {
                MessageBox.Show(Application.Current.TryFindResource("PrintMarginsErrorText").ToString(),
                                Application.Current.TryFindResource("PrintPreview").ToString(), MessageBoxButton.OK,
                                MessageBoxImage.Exclamation, null, false);

                // Select custom margins
                var pullMargins = PullCustomPrintMargins();
                pullMargins.Margins = candidateMargins;
                _selectedMargins = pullMargins;
            }

            _selectedPrinter.Margins = _selectedMargins.Margins;

            if (storedPrinterProperties != null)
                storedPrinterProperties.Margins = GetPaperSizeName(_selectedPrinter.Margins);

            NotifyOfPropertyChange(() => SelectedMargins);

            if (redrawDocument)
                PrinterSettingsChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// A null size, such as a failed FirstOrDefault lookup, is ignored and changes nothing.
        /// </summary>
        private void SelectPaperSize(PaperSize paperSize, bool redrawDocument)
        {
            if (paperSize != null)
            {
                _selectedPaperSize = paperSize;
                _selectedPrinter.SetPaperSize(_selectedPaperSize);

                if (storedPrinterProperties != null)
                    storedPrinterProperties.PaperSize = GetPaperSizeName(_selectedPaperSize);

                NotifyOfPropertyChange(() => SelectedPaperSize);

                if (redrawDocument)
                    PrinterSettingsChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Applies the current record to the view model. Stored names are resolved against
        /// PaperSizes and PrintMargins. Only values that differ from the current ones are applied,
        /// and the event is raised once at the end if redrawDocument is set and anything changed.
        /// </summary>
        private void SelectPaperAndMarginsAndOrientation(bool redrawDocument)
        {
            if (storedPrinterProperties == null) return;

            // When parsing fails, newOrientation keeps the enum's zero value, and that value is
            // applied.
            Enum.TryParse(storedPrinterProperties.PageOrientation, true, out PageOrientation newOrientation);
            var paperSizeFromStoredProperties = PrintUtilities.GetPaperSize(PaperSizes, storedPrinterProperties.PaperSize);
            // A blank name or one matching no preset falls back to the Custom entry, filled with
            // margins parsed from the stored name when that parse succeeds.
            var storedMargins = !string.IsNullOrWhiteSpace(storedPrinterProperties.Margins)
                                    ? PrintMargins.FirstOrDefault(m => GetPaperSizeName(m.Margins) == storedPrinterProperties.Margins)
                                    : null;

            if (storedMargins == null)
            {
                var pullMargins = PullCustomPrintMargins();
                var margins = StoredPrinterProperties.GetMarginsByName(storedPrinterProperties.Margins);
                if (margins != null)
                    pullMargins.Margins = margins;

                storedMargins = pullMargins;
            }

            var redraw = false;

            if (Orientation != newOrientation)
            {
                SetOrientation(newOrientation, false);
                redraw = true;
            }

            if (paperSizeFromStoredProperties != null)
            {
                // This compares references, so a different object of the same kind still counts as
                // a change.
                if (SelectedPaperSize != paperSizeFromStoredProperties)
                {
                    SelectPaperSize(paperSizeFromStoredProperties, false);
                    redraw = true;
                }
            }
            else
            {
                // A stored size this printer doesn't offer is replaced in the record by the
                // current selection's name.
                storedPrinterProperties.PaperSize = GetPaperSizeName(SelectedPaperSize);
            }

            if (storedMargins != null)
            {
                if (SelectedMargins != storedMargins)
                {
                    SelectMargins(storedMargins, false);
                    redraw = true;
                }
            }
            else
            {
                storedPrinterProperties.Margins = GetPaperSizeName(SelectedMargins.Margins);
            }

            if (redrawDocument && redraw)
                PrinterSettingsChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Replaces both the list and the current record with the values restored from the string.
        /// The stored printer is selected only if an installed printer's name matches it.
        /// </summary>
        private void RestorePrinterPropertiesList(string storedPrinterPropertiesListString)
        {
            // The out parameters overwrite the list built during RefreshPrinters.
            StoredPrinterProperties.RestorePrinterPropertiesList(storedPrinterPropertiesListString, InstalledPrinters,
                                                                 out storedPropertiesList,
                                                                 out storedPrinterProperties);

            if (!string.IsNullOrWhiteSpace(storedPrinterProperties?.PrinterName))
            {
                var storedPrinter = InstalledPrinters.Find(p => StoredPrinterProperties.GetPrinterName(p) == storedPrinterProperties?.PrinterName);
                if (storedPrinter != null)
                    SelectedPrinter = storedPrinter;
            }

            // A printer that is not found is not assigned, so this covers both an unknown stored
            // printer and one that was not restored at all.
            if (SelectedPrinter == null) // Default printer was not found
                // Select the first printer
                SelectedPrinter = InstalledPrinters.FirstOrDefault();
        }

        /// <summary>
        /// The properties dialog can change anything, so a redraw is always requested afterwards.
        /// </summary>
        public void ShowPrinterPropertiesDialog()
        {
            SelectedPrinter.ShowPrinterPropertiesDialog();
            PrinterSettingsChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Returns the single Custom entry in PrintMargins. If none exists, one is created with
        /// default Margins and appended, so calling this can add an item to the bound list.
        /// </summary>
        public PrintMarginsViewModel PullCustomPrintMargins()
        {
            // Enumerate PrintMargins to find the first with custom setting
            var customMargins = PrintMargins.FirstOrDefault(margin => margin.Type.Equals(PrintMarginsModel.PrintMarginsType.Custom));

            // PrintMargins does not contain a margin with custom setting
            if (customMargins == null)
            {
                customMargins = new PrintMarginsViewModel(PrintMarginsModel.PrintMarginsType.Custom, new Margins());
                PrintMargins.Add(customMargins);
            }

            return customMargins;
        }

        /// <summary>
        /// Builds the dialog for the current paper size without showing it; ResetPreviewOptions
        /// reads its MinMargins.
        /// </summary>
        public PageSetupDialog GetPageSetupDialog()
        {
            return SelectedPrinter.CreatePageSetupDialog(_selectedPaperSize);
        }
        
        /// <summary>
        /// Only OK applies changes. The dialog's margins always go into the Custom entry, even when
        /// they equal a preset. The paper size is matched by Kind among PaperSizes, and all steps
        /// run without redraw so a single event follows.
        /// </summary>
        public void ShowPageSetupDialog()
        {
            var pageSetupDialog = SelectedPrinter.CreatePageSetupDialog(_selectedPaperSize);
            if (pageSetupDialog.ShowDialog() == DialogResult.OK)
            {
                var newOrientation = pageSetupDialog.PageSettings.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;

                if (!newOrientation.Equals(Orientation))
                    SetOrientation(newOrientation, false);

                var customMargins = PullCustomPrintMargins();
                customMargins.Margins = pageSetupDialog.PageSettings.Margins;
                SelectMargins(customMargins, false);

                if (!SelectedPaperSize.Equals(pageSetupDialog.PageSettings.PaperSize))
                {
                    SelectPaperSize(PaperSizes.FirstOrDefault(p => p.Kind.Equals(pageSetupDialog.PageSettings.PaperSize.Kind)), false);
                }

                PrinterSettingsChanged?.Invoke(this, new EventArgs());
            }
        }
        
        public void Print(PrinterViewModel.PrintJob printJob)
        {
            SelectedPrinter.Print(printJob);
        }
        
        /// <summary>
        /// Public counterpart of the Orientation setter; it sets the field, the printer and the
        /// current record, in that order.
        /// </summary>
        public void SetOrientation(PageOrientation orientation, bool redrawDocument)
        {
            this.orientation = orientation;
            _selectedPrinter.Orientation = this.orientation.ToSystemPageOrientation();

            if (storedPrinterProperties != null)
                storedPrinterProperties.PageOrientation = orientation.ToString();

            NotifyOfPropertyChange(() => Orientation);

            if (redrawDocument)
                PrinterSettingsChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Reset preview the options to the default values
        /// </summary>
        public void ResetPreviewOptions()
        {
            // The setter does nothing when the default printer is already selected, so the
            // explicit resets below still run in that case.
            SelectedPrinter = PrintUtilities.GetDefaultPrinter(InstalledPrinters);
            NotifyOfPropertyChange(() => SelectedPrinter);
            SetOrientation(PageOrientation.Portrait, false);
            var defaultPaperSize = PaperSizes.FirstOrDefault(p => p.Kind == PaperKind.A4);
            SelectPaperSize(defaultPaperSize ?? PaperSizes.FirstOrDefault(p => p.Kind.Equals(SelectedPrinter.DefaultPaperSize.Kind)), false);
            _selectedMargins = PullCustomPrintMargins();
            // Margins are set to the dialog's minimum directly, without the ValidateMargins check
            // SelectMargins performs.
            _selectedMargins.Margins = GetPageSetupDialog().MinMargins;
            _selectedPrinter.Margins = _selectedMargins.Margins;
            if (storedPrinterProperties != null)
                storedPrinterProperties.Margins = GetPaperSizeName(_selectedPrinter.Margins);
            NotifyOfPropertyChange(() => SelectedMargins);
        }

        /// <summary>
        /// The settings count as default when the default printer is selected, the orientation
        /// is portrait, the paper is A4 or else the printer's default, and the custom
        /// margins are selected. This throws if the current printer has no stored record.
        /// </summary>
        public bool CheckIfSettingsAreDefault()
        {
            Enum.TryParse(storedPrinterProperties.PageOrientation, true, out PageOrientation newOrientation);
            var preferablePageSize = PaperSizes.FirstOrDefault(p => p.Kind == PaperKind.A4);

            // Check default settings
            if (preferablePageSize == null)
                preferablePageSize = SelectedPrinter?.DefaultPaperSize;

            var defaultPaperSize = preferablePageSize;
            var newPaperSizeIsDefault = false;

            if (SelectedPaperSize != null && defaultPaperSize != null)
            {
                newPaperSizeIsDefault = SelectedPaperSize.Kind == defaultPaperSize.Kind;
            }

            // The margins test compares references with the Custom entry, and
            // PullCustomPrintMargins may append that entry as a side effect.
            return SelectedPrinter?.IsDefault == true
                   && Orientation == PageOrientation.Portrait
                   && newPaperSizeIsDefault
                   && SelectedMargins == PullCustomPrintMargins();
        }

        /// <param name="printMarginsString">The string describing print margin values</param>
        /// <param name="storedPrinterPropertiesListString">The serialized list of stored printer properties</param>
        public PrintPreviewOptionsViewModel(string printMarginsString, string storedPrinterPropertiesListString)
        {
            // Set up list of available printers
            RefreshPrinters();
            // Set up list of margins and select first element
            RefreshPrintMargins(printMarginsString ?? "Normal");

            // Set up paper sizes list
            RefreshPaperSizes(SelectedPrinter, PaperKind.A4);

            // Set up Default Printer properties that could be 
            //  filled in by initial program settings
            RestorePrinterPropertiesList(storedPrinterPropertiesListString);
            // Passing true raises PrinterSettingsChanged once if the restored record changed any
            // setting.
            SelectPaperAndMarginsAndOrientation(true);
        }
    }
}
