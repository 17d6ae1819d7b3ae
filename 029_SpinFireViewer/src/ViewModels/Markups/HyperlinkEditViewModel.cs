/*
 * Edits the hyperlink string attached to a markup and keeps its selection type in step with it.
 * Setting Hyperlink infers the type from the text, while picking a type through HyperlinkSelection
 * or SelectHyperlink opens either a file picker or a document-and-view dialog, whose result comes
 * back through the Hyperlink setter. The type field is therefore written both by inference and by
 * explicit choice, and the order of those writes decides which one wins.
 */
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Graphics.Utilities;
using System;
using System.Windows;
using ZetaLongPaths;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class HyperlinkEditViewModel : PropertyChangedBase
    {
        #region Public Types

        /// <summary>
        /// Selected is the first member and so the default value of _hyperlinkSelectionType; passed
        /// to SelectHyperlink, it means "repeat the picker for the type already stored".
        /// </summary>
        public enum HyperlinkSelectionType
        {
            Selected,
            File,
            DocumentAndUserView
        }

        #endregion

        #region Fields

        private readonly IWindowManager _windowManager;
        private readonly IEventAggregator _events;
        /// <summary>
        /// Optional; left null when the constructor gets no panel, which is why the Hyperlink
        /// setter uses null-conditional calls on it.
        /// </summary>
        private readonly MeasurementInformationPanelViewModel _measurementInformationPanelViewModel;
        private readonly DocumentBrowserViewModel _documentBrowserViewModel;
        private string _hyperlink;
        /// <summary>
        /// Starts as Selected, so SelectHyperlink(Selected) returns false until a File or
        /// DocumentAndUserView type has been stored.
        /// </summary>
        private HyperlinkSelectionType _hyperlinkSelectionType;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a hyperlink string.
        /// </summary>
        public string Hyperlink
        {
            get { return _hyperlink; }
            set
            {
                // Assigning the same string raises no notifications and does not re-infer the
                // type.
                if (_hyperlink != value)
                {
                    _hyperlink = value;
                    // Runs before the notifications so bindings on HyperlinkSelection read the
                    // freshly inferred type.
                    InferHyperlinkType();
                    NotifyOfPropertyChange(() => HyperlinkSelection);
                    NotifyOfPropertyChange(() => Hyperlink);
                    NotifyOfPropertyChange(() => HyperlinkExists);
                    _measurementInformationPanelViewModel?.OperatorManager?.NotifyOfHyperlinkChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="HyperlinkSelectionType"/>.
        /// </summary>
        public string HyperlinkSelection
        {
            get { return _hyperlinkSelectionType.ToString(); }
            set
            {
                // Enum.Parse throws for a name that is not a member of HyperlinkSelectionType.
                var selectedType = (HyperlinkSelectionType)Enum.Parse(typeof(HyperlinkSelectionType), value);
                // SelectHyperlink has already stored any type other than Selected, even when the
                // picker is cancelled. On success, this line overrides the type that the Hyperlink
                // setter inferred with the chosen one, unless Selected was chosen.
                if ((SelectHyperlink(selectedType) && selectedType != HyperlinkSelectionType.Selected) || string.IsNullOrWhiteSpace(_hyperlink))
                {
                    _hyperlinkSelectionType = selectedType;
                }
                // Raised even when nothing was stored, so a bound selector can revert to the
                // current type after a cancelled picker.
                NotifyOfPropertyChange(() => HyperlinkSelection);
            }
        }

        /// <summary>
        /// Gets whether there is a <see cref="Hyperlink"/> that exists.
        /// </summary>
        public bool HyperlinkExists { get { return !string.IsNullOrWhiteSpace(_hyperlink); } }
        #endregion

        #region Public Methods

        /// <summary>
        /// Selects <see cref="Hyperlink"/> based on <see cref="HyperlinkSelectionType"/>.
        /// </summary>
        /// <param name="hyperlinkSelectionType">Instance of <see cref="HyperlinkSelectionType"/>.</param>
        public bool SelectHyperlink(HyperlinkSelectionType hyperlinkSelectionType)
        {
            // Stores the requested type before the picker opens, so a cancelled picker still
            // leaves it changed.
            if (hyperlinkSelectionType != HyperlinkSelectionType.Selected)
                _hyperlinkSelectionType = hyperlinkSelectionType;

            // Switches on the stored field, not the argument, so Selected dispatches to whichever
            // picker matches the current type.
            switch (_hyperlinkSelectionType)
            {
                case HyperlinkSelectionType.File:
                    return SelectFile();
                case HyperlinkSelectionType.DocumentAndUserView:
                    return SelectDocumentAndUserView();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Launches File Selection Window.
        /// </summary>
        public bool SelectFile()
        {
            // With no hyperlink yet, the picker starts in the current document's folder; otherwise
            // it starts in the folder of the existing path.
            string initialDirectory = string.IsNullOrWhiteSpace(_hyperlink) ? ZlpPathHelper.GetDirectoryPathNameFromFilePath(_documentBrowserViewModel.DocumentViewModel.FilePath) : ZlpPathHelper.GetDirectoryPathNameFromFilePath(_hyperlink);
            // The picker is run on the UI thread because it shows a window.
            string fileName = TaskUtilities.ExecuteOnUIThread(() => FileFolderPicker.OpenFile(_hyperlink, initialDirectory, selectFileTitleText: Application.Current.TryFindResource("SelectFile").ToString()));

            // A null or empty name is treated as a cancelled picker, leaving the hyperlink
            // unchanged.
            if (!string.IsNullOrEmpty(fileName))
            {
                // Goes through the setter, so the stored path is expanded to a full path and its
                // type is re-inferred.
                Hyperlink = ZlpPathHelper.GetFullPath(fileName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Launches Select Document and User View Window.
        /// </summary>
        public bool SelectDocumentAndUserView()
        {
            var selectDocumentAndUserViewViewModel = new SelectDocumentAndUserViewViewModel(_documentBrowserViewModel.DocumentViewModel, _hyperlink)
            {
                DisplayName = Application.Current.TryFindResource("SelectDocumentAndUserView").ToString()
            };

            // A null dialog result counts as cancelled, the same as false.
            if (_windowManager.ShowDialog(selectDocumentAndUserViewViewModel).GetValueOrDefault())
            {
                string hyperlink = string.Empty;

                // The bracketed document name is added only when another document was chosen; a
                // link within the current document has no prefix.
                if (selectDocumentAndUserViewViewModel.SelectedDocumentViewModel.DocumentViewModel != _documentBrowserViewModel.DocumentViewModel)
                {
                    hyperlink = "[" + selectDocumentAndUserViewViewModel.SelectedDocumentViewModel.Name + "]";
                }

                // "#" marks a user view and "$" a CAD view; any other view type appends nothing.
                // For example, document "Pump" with user view "Front" gives "[Pump]#Front", and
                // CAD view "Top" in the current document gives "$Top".
                if (selectDocumentAndUserViewViewModel.SelectedViewViewModel != null)
                {
                    switch (selectDocumentAndUserViewViewModel.SelectedViewViewModel.ViewType)
                    {
                        case ViewType.User:
                            hyperlink += "#" + selectDocumentAndUserViewViewModel.SelectedViewViewModel.Name;
                            break;
                        case ViewType.CAD:
                            hyperlink += "$" + selectDocumentAndUserViewViewModel.SelectedViewViewModel.Name;
                            break;
                    }
                }

                // Can be empty when the current document is chosen without a view; the method
                // still returns true, but HyperlinkExists becomes false.
                Hyperlink = hyperlink;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens <see cref="Hyperlink"/>.
        /// </summary>
        public void OpenHyperlink()
        {
            MarkupUtilities.OpenHyperlink(_hyperlink, _events);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Infers <see cref="HyperlinkSelectionType"/> if <see cref="Hyperlink"/> is not null or whitespace.
        /// </summary>
        private void InferHyperlinkType()
        {
            // Any text not recognized as a file or URL is treated as a document-and-view link; an
            // empty or whitespace hyperlink keeps the previous type.
            if(!string.IsNullOrWhiteSpace(_hyperlink))
                _hyperlinkSelectionType = MarkupUtilities.RecognizeHyperlinkType(Hyperlink) != MarkupUtilities.HyperlinkType.FileOrUrl ? HyperlinkSelectionType.DocumentAndUserView : HyperlinkSelectionType.File;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="HyperlinkEditViewModel"/>.
        /// </summary>
        /// <param name="windowManager">Instance of <see cref="IWindowManager"/></param>
        /// <param name="events">Instance of <see cref="IEventAggregator"/></param>
        /// <param name="documentBrowserViewModel">Instance of <see cref="DocumentBrowserViewModel"/>.</param>
        /// <param name="measurementInformationPanelViewModel">Instance of <see cref="MeasurementInformationPanelViewModel"/>.</param>
        public HyperlinkEditViewModel(IWindowManager windowManager, IEventAggregator events, DocumentBrowserViewModel documentBrowserViewModel, MeasurementInformationPanelViewModel measurementInformationPanelViewModel = null)
        {
            _windowManager = windowManager;
            _documentBrowserViewModel = documentBrowserViewModel;
            _events = events;
            _measurementInformationPanelViewModel = measurementInformationPanelViewModel;
        }
        #endregion
    }
}
