using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The print preview of a document, a table export or a parts list: the page template (a page
    /// model read into header, main and footer sections) filled with the document's values, shown as
    /// a fixed document and sent to the printer.
    /// </summary>
    public class PrintPreviewViewModel : Screen
    {
        private readonly DocumentViewModel _documentViewModel;
        private readonly string _documentName;
        private readonly Dictionary<string, object> _contentByTypeName;
        private readonly GraphicsModel _graphicsModel;
        private readonly DataGrid _printTable;
        private readonly ApplicationSettingsBase _settings;
        private FixedDocument _document;

        public PrintPreviewViewModel(DocumentViewModel documentViewModel, string documentName, Dictionary<string, object> contentByTypeName,
            GraphicsModel graphicsModel, Panel template = null, DataGrid printTable = null, ApplicationSettingsBase settings = null)
        {
            _documentViewModel = documentViewModel;
            _documentName = documentName;
            _contentByTypeName = contentByTypeName ?? new Dictionary<string, object>();
            _graphicsModel = graphicsModel;
            _printTable = printTable;
            _settings = settings;
            Template = template;
        }

        /// <summary>The filled page; the print options set it from the chosen template.</summary>
        public Panel Template { get; set; }

        /// <summary>True when the model is printed as vector content instead of a screenshot.</summary>
        public bool Vectorized => VectorizedContent != null;

        public Canvas VectorizedContent { get; private set; }

        public bool IsHeaderEnabled { get; private set; }

        public bool IsFooterEnabled { get; private set; }

        public FixedDocument Document
        {
            get => _document;
            private set
            {
                _document = value;
                NotifyOfPropertyChange(() => Document);
            }
        }

        /// <summary>
        /// Builds the page of a template: one row per enabled section (header, main, footer) and the
        /// section's labels, images, CAD model and table placed at their positions.
        /// </summary>
        public Panel ParsePageModel(PageModel pageModel, Dictionary<string, object> contentByTypeName, GraphicsModel graphicsModel)
        {
            var page = new Grid { Background = Brushes.White };
            var sections = pageModel.Children.OfType<BaseSectionModel>().ToList();
            var headers = sections.OfType<SectionModel>().Where(s => s.IsEnabled && s.SectionPlacement <= SectionModel.Placement.PageHeader).ToList();
            var footers = sections.OfType<SectionModel>().Where(s => s.IsEnabled && s.SectionPlacement >= SectionModel.Placement.PageFooter).ToList();
            IsHeaderEnabled = headers.Count > 0;
            IsFooterEnabled = footers.Count > 0;

            foreach (var section in headers.Cast<BaseSectionModel>().Concat(sections.OfType<MainSectionModel>()).Concat(footers))
            {
                var height = section is SectionModel sectionModel ? new GridLength(sectionModel.Height) : new GridLength(1, GridUnitType.Star);
                page.RowDefinitions.Add(new RowDefinition { Height = height });
                var canvas = new Canvas { ClipToBounds = true };
                Grid.SetRow(canvas, page.RowDefinitions.Count - 1);
                page.Children.Add(canvas);
                foreach (var element in section.Children.OfType<BaseElementModel>())
                    AddElement(element, canvas, contentByTypeName ?? _contentByTypeName);
            }

            return page;
        }

        private void AddElement(BaseElementModel element, Canvas section, Dictionary<string, object> contentByTypeName)
        {
            switch (element)
            {
                case LabelModel labelModel:
                    contentByTypeName[LabelModel.DynamicValues.DateTime.ToString()] =
                        DateTime.Now.ToString(TemplatesEditorUtilities.GetDateTimeStringPattern(labelModel.DateTimeFormat));
                    var text = labelModel.Type == LabelModel.LabelType.Static
                        ? labelModel.StaticText
                        : contentByTypeName.TryGetValue(labelModel.DynamicValue.ToString(), out var value) ? value?.ToString() : string.Empty;
                    TemplatesEditorUtilities.AddLabel(labelModel, section, text);
                    break;
                case ImageModel imageModel:
                    TemplatesEditorUtilities.AddImage(imageModel, section);
                    break;
                case CADModel cadModel when contentByTypeName.TryGetValue(nameof(CADModel), out var content) && content is ImageSource imageSource:
                    TemplatesEditorUtilities.AddCADModel(cadModel, section, imageSource);
                    break;
                case CADModel cadModel when contentByTypeName.TryGetValue(nameof(CADModel), out var content) && content is Canvas canvas:
                    VectorizedContent = canvas;
                    TemplatesEditorUtilities.AddCADModel(section, canvas);
                    break;
                case TableModel tableModel when _printTable != null:
                    Canvas.SetLeft(_printTable, tableModel.X);
                    Canvas.SetTop(_printTable, tableModel.Y);
                    _printTable.Width = tableModel.Width;
                    section.Children.Add(_printTable);
                    break;
            }
        }

        /// <summary>Fills the template (the default one when none is set) and sizes it to the printer's page.</summary>
        public void PrepareContent(PrintDialog printDialog)
        {
            Template ??= ParsePageModel(_printTable != null ? TemplatesEditorUtilities.GetDefaultTablePageModel(TableModel.DataSource.PartsList)
                : TemplatesEditorUtilities.GetDefaultPageModel(), _contentByTypeName, _graphicsModel);
            if (printDialog != null)
            {
                Template.Width = printDialog.PrintableAreaWidth;
                Template.Height = printDialog.PrintableAreaHeight;
            }

            var size = new Size(double.IsNaN(Template.Width) ? 816 : Template.Width, double.IsNaN(Template.Height) ? 1056 : Template.Height);
            Template.Measure(size);
            Template.Arrange(new Rect(size));
            Template.UpdateLayout();
        }

        /// <summary>Puts the prepared page into the fixed document the preview shows.</summary>
        public void SetDocument()
        {
            PrepareContent(null);
            var fixedPage = new FixedPage { Width = Template.Width, Height = Template.Height };
            (Template.Parent as Panel)?.Children.Remove(Template);
            (Template.Parent as ContentControl)?.SetValue(ContentControl.ContentProperty, null);
            fixedPage.Children.Add(Template);
            var document = new FixedDocument();
            document.Pages.Add(new PageContent { Child = fixedPage });
            Document = document;
        }

        /// <summary>Asks for the printer and prints the page.</summary>
        public void Print(Window owner)
        {
            var printDialog = new PrintDialog();
            if (printDialog.ShowDialog() != true)
                return;

            PrepareContent(printDialog);
            printDialog.PrintVisual(Template, _documentName ?? _documentViewModel?.DisplayName);
            _settings?.Save();
        }
    }
}
