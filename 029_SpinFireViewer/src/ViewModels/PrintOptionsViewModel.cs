/*
 * Backs the print options dialog, which lets the user pick a print template and orientation and
 * choose how a document is printed. The constructor restores the stored printer list and current
 * printer entry from settings and builds the template selector. Settings are written back when the
 * orientation changes and on Ok or Preview. Ok or Preview must run before the preview-backed
 * getters or PrepareContentAsync are used, because only these create PrintPreviewViewModel. Ok
 * then loads or picks the page template, sizes it and closes the dialog. Preview publishes a
 * print-preview message, and PrepareContentAsync fills the preview's content under a busy
 * indicator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Viewer.Properties;
using SpinFire.Viewer.Utilities;

using Application=System.Windows.Application;
using Settings=SpinFire.Common.Properties.Settings;
using PageOrientation=SpinFire.Common.Utilities.PageOrientation;


namespace SpinFire.Viewer.ViewModels {
	public class PrintOptionsViewModel : ValidatingScreen<PrintOptionsViewModel>, IHandle<RefreshSettingsMessage> {
		#region Readonly attributes

		private readonly IEventAggregator _events;
		private readonly DocumentViewModel _documentViewModel;
		private readonly GraphicsModel _graphicsModel;
		/// <summary>
		/// Shared content lookup, passed to the preview view model and to template parsing and
		/// exposed for template bindings.
		/// </summary>
		private readonly Dictionary<string, object> _contentByTypeName;

		#endregion

		#region Attributes

		/// <summary>
		/// The template selector whose Orientation changes are saved at once.
		/// </summary>
		private TemplateSelectViewModel _templateSelectViewModel;
		private PrintPreviewViewModel _printPreviewViewModel;
		private List<StoredPrinterProperties> _storedPrintersProperties;
		private PrinterViewModel _selectedPrinterViewModel;
		/// <summary>
		/// Current printer entry out of _storedPrintersProperties; it is null when nothing could be
		/// restored.
		/// </summary>
		private StoredPrinterProperties _storedPrinterProperties;
		private Panel _template;

		#endregion

		#region Properties

		public Dictionary<string, object> ContentByTypeName {
			get { return _contentByTypeName; }
		}

		/// <summary>
		/// The setter forwards the panel to the preview, so PrintPreviewViewModel must exist before
		/// Template is assigned, as Ok ensures.
		/// </summary>
		public Panel Template {
			get => _template;
			private set {
				_template = value;
				PrintPreviewViewModel.Template = _template;
			}
		}

		public TemplateSelectViewModel TemplateSelectViewModel {
			get => _templateSelectViewModel;
			set {
				// Detaches the handler from the previous selector so that only the current one
				// triggers saves.
				if(_templateSelectViewModel != null) {
					_templateSelectViewModel.PropertyChanged -= OnTemplateSelectViewModelPropertyChanged;
				}

				_templateSelectViewModel = value;
				_templateSelectViewModel.PropertyChanged += OnTemplateSelectViewModelPropertyChanged;
				NotifyOfPropertyChange(() => TemplateSelectViewModel);
			}
		}

		public PrintPreviewViewModel PrintPreviewViewModel {
			get => _printPreviewViewModel;
			private set => _printPreviewViewModel = value;
		}

		public PrintQueue SelectedPrintQueue {
			get {
				// Looks the stored printer name up among installed printers; the name is null when
				// no entry was restored.
				return Common.Utilities.PrintUtilities.GetInstalledPrinter(_storedPrinterProperties?.PrinterName);
			}
		}

		public Margins SelectedMargins {
			get {
				return StoredPrinterProperties.GetMarginsByName(_storedPrinterProperties?.Margins);
			}
		}

		public PaperSize SelectedPaperSize {
			get {
				// Null when no printer view model was selected, for example when no printers are
				// installed.
				return _selectedPrinterViewModel?.PaperSizes.Cast<PaperSize>().GetPaperSize(_storedPrinterProperties?.PaperSize);
			}
		}

		/// <summary>
		/// These getters read the preview directly and need PrintPreviewViewModel to exist.
		/// </summary>
		public bool Vectorized {
			get {
				return PrintPreviewViewModel.Vectorized;
			}
		}

		public Canvas VectorizedContent {
			get {
				return PrintPreviewViewModel.VectorizedContent;
			}
		}

		public bool IsHeaderEnabled {
			get {
				return PrintPreviewViewModel.IsHeaderEnabled;
			}
		}

		public bool IsFooterEnabled {
			get {
				return PrintPreviewViewModel.IsFooterEnabled;
			}
		}

		#endregion

		public PrintOptionsViewModel(
			DocumentViewModel documentViewModel,
			IEventAggregator events,
			Dictionary<string, object> contentByTypeName,
			GraphicsModel graphicsModel) {
			_events = events;
			_events.Subscribe(this);

			_graphicsModel = graphicsModel;
			_documentViewModel = documentViewModel;
			_contentByTypeName = contentByTypeName;

			RestorePrinterProperties(Settings.Default.PrinterProperties);

			TemplateSelectViewModel = new TemplateSelectViewModel(
				Settings.Default.PrintTemplatePath,
				Settings.Default.UseDefaultPrintTemplate,
				_storedPrinterProperties?.PageOrientation);
		}

		/// <summary>
		/// Parses the serialized settings string against the installed printers into the full list
		/// and the current entry. The selected printer view model is the installed printer whose
		/// name matches the current entry, else the first installed printer, else null.
		/// </summary>
		private void RestorePrinterProperties(string value) {
			var installedPrintersAsPrinterViewModels = Utilities.PrintUtilities.GetInstalledPrinters();
			StoredPrinterProperties.RestorePrinterPropertiesList(value, installedPrintersAsPrinterViewModels, out _storedPrintersProperties, out _storedPrinterProperties);

			_selectedPrinterViewModel =
				installedPrintersAsPrinterViewModels.Find(x => StoredPrinterProperties.GetPrinterName(x) == _storedPrinterProperties?.PrinterName) ?? installedPrintersAsPrinterViewModels.FirstOrDefault();
		}

		private void SaveSettings() {
			Settings.Default.UseDefaultPrintTemplate = TemplateSelectViewModel.UseDefaultTemplate;
			Settings.Default.PrintTemplatePath = TemplateSelectViewModel.TemplatePath;

			// The current entry takes the orientation first, so the whole serialized list carries
			// it. With no current entry, printer properties are left as stored.
			if(_storedPrinterProperties != null) {
				_storedPrinterProperties.PageOrientation = TemplateSelectViewModel.Orientation.ToString();
				Settings.Default.PrinterProperties = StoredPrinterProperties.GetStoredPrinterPropertiesAsString(_storedPrintersProperties);
			}

			Settings.Default.Save();
		}

		private void CreatePreview() {
			// Each call builds a new preview and replaces any earlier one. Its title joins the
			// "PrintPreview" resource text and the document name.
			PrintPreviewViewModel = new PrintPreviewViewModel(_documentViewModel, _documentViewModel.DisplayName, ContentByTypeName, _graphicsModel) {
				DisplayName = string.Format("{0} - {1}", Application.Current.TryFindResource("PrintPreview"), _documentViewModel.DisplayName)
			};
		}

		private async Task ExecuteAsync(Action action) {
			await TaskUtilities.ExecuteWithBusyIndicatorAsync(
				_events,
				action,
				$"{Application.Current.TryFindResource("PreparingPrint")}...");
		}

		private void OnTemplateSelectViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Only orientation changes are saved here; template path and default-template changes
			// are saved on Ok or Preview.
			switch(e.PropertyName) {
				case "Orientation": {
					SaveSettings();
					break;
				}
			}
		}

		public void Handle(RefreshSettingsMessage message) {
			// Skips messages this instance sent and other settings types, so its own saves do not
			// echo back into it.
			if(!Equals(message.Sender, this) && message.Settings is Common.Properties.Settings) {
				TemplateSelectViewModel.TemplatePath = message.Settings["PrintTemplatePath"] as string;
				TemplateSelectViewModel.UseDefaultTemplate = (bool)message.Settings["UseDefaultPrintTemplate"];
				RestorePrinterProperties(Common.Properties.Settings.Default.PrinterProperties);

				// If the stored orientation is null or does not parse, TryParse gives the enum's
				// default value, and that value is applied.
				Enum.TryParse(_storedPrinterProperties?.PageOrientation, true, out PageOrientation pageOrientation);
				TemplateSelectViewModel.Orientation = pageOrientation;
			}
		}


		//	Event handlers
		#region Events handlers
		public void Ok() {
			if(PrintPreviewViewModel == null) {
				CreatePreview();
			}

			// The default template keeps the default page type; only a loaded page model supplies
			// its own type.
			var pageTemplate = default(TemplatesEditorUtilities.PageType);
			if(TemplateSelectViewModel.UseDefaultTemplate) {
				Template = Application.Current.TryFindResource("DefaultDocumentTemplate") as Panel;
			}
			else {
				var pageModel = TemplatesEditorUtilities.LoadPageModel(TemplateSelectViewModel.TemplatePath);
				Template = PrintPreviewViewModel.ParsePageModel(pageModel, ContentByTypeName, _graphicsModel);
				pageTemplate = pageModel.Type;
			}

			if(Template != null) {
				// Portrait uses the page's width and height; landscape swaps them. For example, a
				// 8.5 x 11 size with 96 for both DPI values gives 816 x 1056 in portrait and 1056
				// x 816 in landscape. Any other orientation leaves the size unchanged.
				switch(TemplateSelectViewModel.Orientation) {
					case PageOrientation.Portrait: {
						Template.Width = TemplatesEditorUtilities.PageSizeByPageType[pageTemplate].Width * TemplatesEditorUtilities.DpiX;
						Template.Height = TemplatesEditorUtilities.PageSizeByPageType[pageTemplate].Height * TemplatesEditorUtilities.DpiY;
						break;
					}
					case PageOrientation.Landscape: {
						Template.Width = TemplatesEditorUtilities.PageSizeByPageType[pageTemplate].Height * TemplatesEditorUtilities.DpiX;
						Template.Height = TemplatesEditorUtilities.PageSizeByPageType[pageTemplate].Width * TemplatesEditorUtilities.DpiY;
						break;
					}
				}

				// Bindings inside the template then resolve against this view model, for example
				// its header, footer and content properties.
				Template.DataContext = this;
			}

			SaveSettings();
			// Closes the dialog with a positive result after the settings are saved.
			TryClose(true);
		}

		public void Preview() {
			SaveSettings();
			CreatePreview();

			// Published on the UI thread after the preview is created, so handlers find it ready.
			_events.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.PrintPreview));
		}

		public async Task PrepareContentAsync(PrintDialog printDialog) {
			// The busy-indicator helper runs the action, and Execute.OnUIThread sends the
			// preparation back to the UI thread.
			await ExecuteAsync(() => Execute.OnUIThread(() => PrintPreviewViewModel.PrepareContent(printDialog)));

			// Raised after preparation so that bindings re-read header, footer and content state
			// that the preparation may have changed.
			NotifyOfPropertyChange(() => IsHeaderEnabled);
			NotifyOfPropertyChange(() => IsFooterEnabled);
			NotifyOfPropertyChange(() => ContentByTypeName);
			NotifyOfPropertyChange(() => VectorizedContent);
		}
		#endregion
	}
}
