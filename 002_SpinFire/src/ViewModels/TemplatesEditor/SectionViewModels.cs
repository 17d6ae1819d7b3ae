using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Messages;

namespace SpinFire.ViewModels.TemplatesEditor
{
    /// <summary>
    /// A header or footer section of the page: its elements on its own canvas. Its properties
    /// write through to the model and have the page drawn again.
    /// </summary>
    public class SectionViewModel
    {
        private readonly IEventAggregator _events;
        private readonly SectionModel _sectionModel;

        public SectionViewModel(IEventAggregator events, SectionModel sectionModel)
        {
            _events = events;
            _sectionModel = sectionModel;
        }

        [Browsable(false)]
        public SectionModel SectionModel => _sectionModel;

        public SectionModel.Placement SectionPlacement => _sectionModel.SectionPlacement;

        public bool IsEnabled
        {
            get => _sectionModel.IsEnabled;
            set { _sectionModel.IsEnabled = value; _events?.PublishOnUIThreadAsync(new TemplatesEditorUpdatePageMessage()); }
        }

        public double Height
        {
            get => _sectionModel.Height;
            set { _sectionModel.Height = value; _events?.PublishOnUIThreadAsync(new TemplatesEditorUpdatePageMessage()); }
        }

        [Browsable(false)]
        public List<BaseElementViewModel> Elements { get; } = new List<BaseElementViewModel>();

        /// <summary>
        /// Sizes the canvas (a disabled section takes no room) and puts the elements on it.
        /// </summary>
        public void ParseModel(Canvas section)
        {
            section.Height = IsEnabled ? Height : 0;
            AddElements(_events, _sectionModel, section, Elements);
        }

        /// <summary>
        /// Puts a new element on the section's canvas and in its model.
        /// </summary>
        public void AddElement(Canvas section, BaseElementModel model)
        {
            AddElement(_events, _sectionModel, section, Elements, model);
        }

        internal static void AddElement(IEventAggregator events, BaseSectionModel sectionModel, Canvas section, List<BaseElementViewModel> elements, BaseElementModel model)
        {
            (sectionModel.Children = sectionModel.Children ?? new List<object>()).Add(model);
            var element = BaseElementViewModel.Create(events, model);
            element.AddTo(section, sectionModel);
            elements.Add(element);
        }

        internal static void AddElements(IEventAggregator events, BaseSectionModel sectionModel, Canvas section, List<BaseElementViewModel> elements)
        {
            elements.Clear();
            foreach (var child in sectionModel.Children ?? new List<object>())
            {
                var element = BaseElementViewModel.Create(events, child);
                if (element != null)
                {
                    element.AddTo(section, sectionModel);
                    elements.Add(element);
                }
            }
        }
    }

    /// <summary>
    /// The page's main section between the headers and footers; it knows the page's other
    /// sections, whose room it does not take.
    /// </summary>
    public class MainSectionViewModel
    {
        private readonly IEventAggregator _events;
        private readonly MainSectionModel _mainSectionModel;

        public MainSectionViewModel(IEventAggregator events, MainSectionModel mainSectionModel, List<SectionViewModel> sections)
        {
            _events = events;
            _mainSectionModel = mainSectionModel;
            Sections = sections;
        }

        [Browsable(false)]
        public List<SectionViewModel> Sections { get; }

        [Browsable(false)]
        public List<BaseElementViewModel> Elements { get; } = new List<BaseElementViewModel>();

        public void ParseModel(Canvas section)
        {
            SectionViewModel.AddElements(_events, _mainSectionModel, section, Elements);
        }

        public void AddElement(Canvas section, BaseElementModel model)
        {
            SectionViewModel.AddElement(_events, _mainSectionModel, section, Elements, model);
        }
    }
}
