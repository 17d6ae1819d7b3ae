/*
 * Shows one page of the template editor in a property grid and builds its visual layout. The
 * PageType and PageOrientation setters write into the shared PageModel, recompute its size, and
 * publish a page-update message so views can redraw. ParseModel turns each section in the model
 * into a styled Canvas with its own section view model and places it in a row of the parent grid.
 * Save hands the same model to the editor utilities.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TemplateItem;
using SpinFire.Messages;
using Caliburn.Micro;
using SpinFire.Common.Attributes;
using static SpinFire.Common.Utilities.TemplatesEditorUtilities;

namespace SpinFire.ViewModels.TemplatesEditor
{
    [LocalizedDisplayName("Page")]
    public class PageViewModel
    {
        private readonly IEventAggregator _events;
        private readonly PageModel _pageModel;

        [LocalizedCategory("Misc")]
        [LocalizedDisplayName("PageType")]
        public PageType PageType
        {
            get => _pageModel.Type;
            // The type is stored first so that ChangePageSize works from the new value. The
            // message is published without waiting for it.
            set
            {
                _pageModel.Type = value;
                _pageModel.ChangePageSize();
                _events.PublishOnUIThreadAsync(new TemplatesEditorUpdatePageMessage());
            }
        }

        [LocalizedCategory("Misc")]
        [LocalizedDisplayName("PageOrientation")]
        public PageOrientation PageOrientation 
        {
            get => _pageModel.Orientation;
            set 
            {
                _pageModel.Orientation = value;
                _pageModel.ChangePageSize();
                _events.PublishOnUIThreadAsync(new TemplatesEditorUpdatePageMessage());
            }
        }

        /// <summary>
        /// Hidden from property grids, so only type and orientation can be edited there.
        /// </summary>
        [Browsable(false)]
        public PageModel PageModel => _pageModel;

        public bool Save(string path)
        {
            return SavePageModel(_pageModel, path);
        }

        /// <summary>
        /// Children that are not sections are skipped.
        /// </summary>
        public void ParseModel(TemplateGrid parentGrid) 
        {
            // This one list is handed to every MainSectionViewModel, while later SectionModel
            // children are still being added to it.
            List<SectionViewModel> sectionViewModel = new List<SectionViewModel>();

            foreach (var child in _pageModel.Children)
            {
                if (child is BaseSectionModel)
                {
                    // A section that is neither a main section nor a SectionModel still gets an
                    // empty, unstyled Canvas added to the grid.
                    Canvas contentItem = new Canvas();

                    if (child is MainSectionModel mainSectionModel)
                    {
                        contentItem.Style = (Style)System.Windows.Application.Current.FindResource("TemplatesEditorBaseSectionStyle");

                        MainSectionViewModel viewModel = new MainSectionViewModel(_events, mainSectionModel, sectionViewModel);
                        contentItem.DataContext = viewModel;
                        viewModel.ParseModel(contentItem);

                        // Rows run from 0 to 4 in this order: report header, page header, main,
                        // page footer, report footer.
                        Grid.SetRow(contentItem, 2);
                    }

                    if (child is SectionModel sectionModel)
                    {
                        contentItem.Style = (Style)System.Windows.Application.Current.FindResource("TemplatesEditorSectionStyle");

                        SectionViewModel viewModel = new SectionViewModel(_events, sectionModel);
                        contentItem.DataContext = viewModel;
                        viewModel.ParseModel(contentItem);

                        sectionViewModel.Add((SectionViewModel)contentItem.DataContext);

                        switch (sectionModel.SectionPlacement)
                        {
                            case SectionModel.Placement.ReportHeader:
                                Grid.SetRow(contentItem, 0);
                                break;
                            case SectionModel.Placement.PageHeader:
                                Grid.SetRow(contentItem, 1);
                                break;
                            case SectionModel.Placement.PageFooter:
                                Grid.SetRow(contentItem, 3);
                                break;
                            case SectionModel.Placement.ReportFooter:
                                Grid.SetRow(contentItem, 4);
                                break;
                            // An unknown placement sets no row, so the canvas stays in the grid's
                            // default row 0.
                            default:
                                break;
                        }
                    }

                    parentGrid.Children.Add(contentItem);
                }
            }
        }

        /// <summary>
        /// The hash mixes the model's hash with the type and orientation values. For example, with
        /// a model hash of 0 and both enums at 0, the result is 31*33*33*33 = 1114047.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 31;
                hash = hash * 33 + PageModel.GetHashCode();
                hash = hash * 33 + (int)PageType;
                hash = hash * 33 + (int)PageOrientation;
                return hash;
            }
        }

        public PageViewModel(IEventAggregator events, PageModel pageModel)
        {
            _events = events;
            _pageModel = pageModel;

            // The page size is computed at construction, so a new page is sized correctly before
            // any setter runs.
            _pageModel.ChangePageSize();
        }
    }
}
