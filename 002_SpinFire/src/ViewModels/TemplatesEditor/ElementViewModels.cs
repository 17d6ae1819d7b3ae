using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TemplateItem;
using SpinFire.Messages;

namespace SpinFire.ViewModels.TemplatesEditor
{
    /// <summary>
    /// An element of a template section (label, image, CAD view or table) as the editor shows it:
    /// a TemplateItem on the section's canvas whose DataContext is this view model. Every property
    /// writes through to the model and redraws the element.
    /// </summary>
    public abstract class BaseElementViewModel
    {
        protected readonly IEventAggregator _events;
        private Canvas _section;
        private BaseSectionModel _sectionModel;
        private TemplateItem _item;

        protected BaseElementViewModel(IEventAggregator events, BaseElementModel model)
        {
            _events = events;
            Model = model;
        }

        [Browsable(false)]
        public BaseElementModel Model { get; }

        public double X
        {
            get => Model.X;
            set { Model.X = value; Update(); }
        }

        public double Y
        {
            get => Model.Y;
            set { Model.Y = value; Update(); }
        }

        public double Angle
        {
            get => Model.Angle;
            set { Model.Angle = value; Update(); }
        }

        /// <summary>
        /// The element's visual; null while there is nothing to show (an image not chosen yet).
        /// </summary>
        protected abstract FrameworkElement CreateContent();

        /// <summary>
        /// Places the element on the section's canvas; the section model holds its model.
        /// </summary>
        public void AddTo(Canvas section, BaseSectionModel sectionModel)
        {
            _section = section;
            _sectionModel = sectionModel;
            Update();
        }

        /// <summary>
        /// Draws the element again from its model, and has the editor's title show a change.
        /// </summary>
        public void Update()
        {
            if (_section == null)
            {
                return;
            }

            if (_item == null)
            {
                _item = new TemplateItem { DataContext = this };
                _section.Children.Add(_item);
            }

            _item.Content = CreateContent();
            Canvas.SetLeft(_item, Model.X);
            Canvas.SetTop(_item, Model.Y);
            _events?.PublishOnUIThreadAsync(new TemplatesEditorUpdateDisplayNameMessage());
        }

        /// <summary>
        /// Removes the element from its section, on the page and in the model.
        /// </summary>
        public void Delete()
        {
            _section?.Children.Remove(_item);
            _sectionModel?.Children?.Remove(Model);
            _item = null;
            _events?.PublishOnUIThreadAsync(new TemplatesEditorUpdateDisplayNameMessage());
        }

        /// <summary>
        /// The view model of a section child, or null for a child of no known element type.
        /// </summary>
        public static BaseElementViewModel Create(IEventAggregator events, object model)
        {
            switch (model)
            {
                case LabelModel label: return new LabelViewModel(events, label);
                case ImageModel image: return new ImageViewModel(events, image);
                case CADModel cad: return new CADViewModel(events, cad);
                case TableModel table: return new TableViewModel(events, table);
                default: return null;
            }
        }

        /// <summary>
        /// The visual a TemplatesEditorUtilities.Add* call draws on a canvas, taken off it.
        /// </summary>
        protected static FrameworkElement Draw(Action<Canvas> add)
        {
            var canvas = new Canvas();
            add(canvas);
            var element = canvas.Children.Count > 0 ? canvas.Children[0] as FrameworkElement : null;
            canvas.Children.Clear();
            element?.ClearValue(Canvas.LeftProperty);
            element?.ClearValue(Canvas.TopProperty);
            return element;
        }
    }

    public class LabelViewModel : BaseElementViewModel
    {
        private readonly LabelModel _model;

        public LabelViewModel(IEventAggregator events, LabelModel model) : base(events, model)
        {
            _model = model;
        }

        public string StaticText
        {
            get => _model.StaticText;
            set { _model.StaticText = value; Update(); }
        }

        public FontModel Font
        {
            get => _model.Font;
            set { _model.Font = value; Update(); }
        }

        protected override FrameworkElement CreateContent()
        {
            return _model.Font == null ? new TextBlock { Text = _model.StaticText } : Draw(c => TemplatesEditorUtilities.AddLabel(_model, c, _model.StaticText));
        }
    }

    public class ImageViewModel : BaseElementViewModel
    {
        private readonly ImageModel _model;

        public ImageViewModel(IEventAggregator events, ImageModel model) : base(events, model)
        {
            _model = model;
        }

        public string ImageName => _model.ImageName;

        /// <summary>
        /// Asks for a picture file; a chosen one replaces the image.
        /// </summary>
        public void SelectNewImage()
        {
            var imageSource = TemplatesEditorUtilities.SelectLoadImage(out string filePath);
            if (imageSource == null)
            {
                return;
            }

            _model.ImageSource = imageSource;
            _model.ImageName = ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(filePath);
            Update();
        }

        protected override FrameworkElement CreateContent()
        {
            return _model.ImageSource == null ? null : Draw(c => TemplatesEditorUtilities.AddImage(_model, c));
        }
    }

    public class CADViewModel : BaseElementViewModel
    {
        private readonly CADModel _model;

        public CADViewModel(IEventAggregator events, CADModel model) : base(events, model)
        {
            _model = model;
        }

        public bool KeepViewerAspectRatio
        {
            get => _model.KeepViewerAspectRatio;
            set { _model.KeepViewerAspectRatio = value; Update(); }
        }

        /// <summary>
        /// The model's view is drawn only when a report is made; the editor shows its frame.
        /// </summary>
        protected override FrameworkElement CreateContent()
        {
            return new Border { Width = _model.Width, Height = _model.Height, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
        }
    }

    public class TableViewModel : BaseElementViewModel
    {
        private readonly TableModel _model;

        public TableViewModel(IEventAggregator events, TableModel model) : base(events, model)
        {
            _model = model;
        }

        public FontModel CellFont
        {
            get => _model.CellFont;
            set { _model.CellFont = value; Update(); }
        }

        public FontModel HeaderFont
        {
            get => _model.HeaderFont;
            set { _model.HeaderFont = value; Update(); }
        }

        /// <summary>
        /// The rows come from the data source when a report is made; the editor shows the table's
        /// bounds.
        /// </summary>
        protected override FrameworkElement CreateContent()
        {
            return new Border { Width = _model.Width, Height = _model.Height, BorderBrush = new SolidColorBrush(_model.BorderColor), BorderThickness = new Thickness(_model.BorderThickness) };
        }
    }
}
