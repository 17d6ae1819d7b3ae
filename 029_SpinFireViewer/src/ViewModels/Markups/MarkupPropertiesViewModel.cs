/*
 * Backs the markup properties dialog. OpenMarkupPropertiesDialog builds it and shows it modally.
 * The constructor copies the markup's current values into the dialog's own properties. Text
 * markups (MarkupTextData) also get font, colour, arrow, line, description and
 * relative-coordinate-system editors; other markups show only title, hyperlink and comments. OK
 * runs ApplyChanges, which compares each edited value with the model. It puts only the differing
 * values into a single MarkupPropertiesTransaction, then applies it and pushes it to the graphics
 * model before the dialog closes.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.Common.ViewModels;
using SpinFire.UI.Graphics.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class MarkupPropertiesViewModel : ValidatingScreenViewModel
    {
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// A private EventAggregator created in the constructor, not the one passed in. The option
        /// editors and this dialog's subscription use it; the passed aggregator goes only to
        /// HyperlinkEditViewModel.
        /// </summary>
        private readonly IEventAggregator _events;
        private readonly MarkupModel _markupModel;
        /// <summary>
        /// Null when the markup is not a DimensionModel; FillRelativeTo checks for this before
        /// using it.
        /// </summary>
        private readonly DimensionModel _dimensionModel;
        private readonly List<Color> _userColorsList;
        #region Title

        private HyperlinkEditViewModel _hyperlinkEditViewModel;
        public HyperlinkEditViewModel HyperlinkEditViewModel
        {
            get => _hyperlinkEditViewModel;
            set
            {
                _hyperlinkEditViewModel = value;
                NotifyOfPropertyChange(() => HyperlinkEditViewModel);
            }
        }
        /// <summary>
        /// Forwards to HyperlinkEditViewModel, so it needs that view model set first; the
        /// constructor does this before FillMarkupPropertiesFrom assigns Hyperlink.
        /// </summary>
        public string Hyperlink
        {
            get => HyperlinkEditViewModel.Hyperlink;
            set => HyperlinkEditViewModel.Hyperlink = value;
        }

        private string _title;
        private MarkupItemViewModel _itemViewModel;

        private MarkupItemViewModel ItemViewModel
        {
            get => _itemViewModel;
            set => _itemViewModel = value;
        }

        public string Title
        {
            get => _title;
            set
            {
                // Validates only on real changes. FillMarkupPropertiesFrom writes _title directly,
                // so the initial value is not validated when the dialog opens.
                if (_title != value)
                {
                    _title = value;
                    Validate();
                }
            }
        }

        public bool IsTitleEditable { get; private set; }

        #endregion

        #region Text

        public TextFontAndColorOptionViewModel TitleTextFontAndColorOptionViewModel { get; private set; }

        #endregion

        #region Arrow

        public ColorOptionViewModel ArrowColorOptionViewModel { get; private set; }

        #endregion

        #region Line

        public ColorOptionViewModel LineColorOptionViewModel { get; private set; }

        #endregion

        #region RelativeCoordinateSystem

        public List<RelativeCoordinateSystemViewModel> RelativeCoordinateSystemViewModels { get; private set; }

        private RelativeCoordinateSystemViewModel _relativeCoordinateSystemItemViewModel;

        public RelativeCoordinateSystemViewModel RelativeTo
        {
            get => _relativeCoordinateSystemItemViewModel;
            set => _relativeCoordinateSystemItemViewModel = value;
        }

        public bool CanBeRelativeToCoordinateSystem { get; private set; }

        #endregion

        #region Description, Hyperlink and Comments

        public string Description { get; set; }

        public string Comments { get; set; }

        public bool IsTextMarkup { get; }

        #endregion

        protected override void Validate()
        {
            // When the name may be empty, Error is left untouched. Otherwise an empty or null
            // title sets Error to the TitleRequired text, and any other title clears it.
            if (!_markupModel.NameCanBeEmpty)
            {
                Error = string.IsNullOrEmpty(_title) ? Application.Current.TryFindResource(@"TitleRequired").ToString() : string.Empty;
            }
        }

        public static void OpenMarkupPropertiesDialog(IEventAggregator events, IWindowManager windowManager, MarkupItemViewModel updatingMarkupItemViewModel, List<Color> userColorsList)
        {
            // The dialog caption is the PropertiesDialogTitle format string filled with the item's
            // current name.
            var title = string.Format(Application.Current.TryFindResource(@"PropertiesDialogTitle").ToString(), updatingMarkupItemViewModel.Name);
            var viewModel = new MarkupPropertiesViewModel(windowManager, events, updatingMarkupItemViewModel, userColorsList);
            // ItemViewModel is set after construction; the constructor itself works only from the
            // passed item's MarkupModel.
            viewModel.ItemViewModel = updatingMarkupItemViewModel;
            viewModel.DisplayName = title;

            windowManager.ShowDialog(viewModel);
        }

        /// <summary>
        /// Removes every carriage return, so "a\r\nb" becomes "a\nb"; null stays null. Title,
        /// description and comments pass through this before being compared with the model, so
        /// line-ending differences alone are not counted as changes.
        /// </summary>
        private static string CommentsHandler(string description)
        {
            return description?.Replace("\r", string.Empty);
        }

        public void OK()
        {
            ApplyChanges();
            TryClose();
        }

        private void ApplyChanges()
        {
            // ReSharper disable AccessToModifiedClosure
            var markupPropertiesTransaction = new MarkupPropertiesTransaction(_markupModel);
            // When the title is not editable, the name is never included, whatever Title holds.
            if (IsTitleEditable)
            {
                var name = CommentsHandler(Title);
                if (_markupModel.Name != name)
                {
                    markupPropertiesTransaction.Name = name;
                }
            }

            // These editors are created only for text markups, so this block must stay behind
            // IsTextMarkup or it dereferences null option view models.
            if (IsTextMarkup)
            {
                if (TitleTextFontAndColorOptionViewModel.ValueHasPendingChanges)
                {
                    markupPropertiesTransaction.SetTitleTextFontAndColor(TitleTextFontAndColorOptionViewModel.Font, TitleTextFontAndColorOptionViewModel.Color, TitleTextFontAndColorOptionViewModel.BackgroundColor);
                }

                if (_markupModel.LineColor != LineColorOptionViewModel.Color)
                {
                    markupPropertiesTransaction.LineColor = LineColorOptionViewModel.Color;
                }

                if (_markupModel.ArrowColor != ArrowColorOptionViewModel.Color)
                {
                    markupPropertiesTransaction.ArrowColor = ArrowColorOptionViewModel.Color;
                }

                // RelativeTo is set only by FillRelativeTo after a non-null _dimensionModel check,
                // so a non-null RelativeTo means _dimensionModel is safe to read. The comparison
                // is by identity.
                if (RelativeTo != null && !ReferenceEquals(_dimensionModel.RelativeCoordinateSystem, RelativeTo.CoordinateSystemModel))
                {
                    markupPropertiesTransaction.RelativeCoordinateSystem = RelativeTo.CoordinateSystemModel;
                }

                var description = CommentsHandler(Description);
                if (_markupModel.Description != description)
                {
                    markupPropertiesTransaction.Description = description;
                }
            }

            // The hyperlink is compared as entered, without stripping carriage returns.
            if (_markupModel.Hyperlink != _hyperlinkEditViewModel.Hyperlink)
            {
                markupPropertiesTransaction.Hyperlink = _hyperlinkEditViewModel.Hyperlink;
            }

            var comments = CommentsHandler(Comments);
            if (_markupModel.Comments != comments)
            {
                markupPropertiesTransaction.Comments = comments;
            }

            // The transaction is applied and pushed even when no property was set on it.
            markupPropertiesTransaction.Apply();
            _markupModel.MarkupGroupModel.GraphicsModel.Push(markupPropertiesTransaction);
            // ReSharper restore AccessToModifiedClosure
        }

        private void FillRelativeTo()
        {
            // Non-dimension markups leave the list null and CanBeRelativeToCoordinateSystem false.
            if (_dimensionModel == null)
            {
                return;
            }

            CanBeRelativeToCoordinateSystem = _dimensionModel.CanBeRelativeToCoordinateSystem;
            if (!CanBeRelativeToCoordinateSystem)
            {
                return;
            }

            // Offers every CoordinateSystemModel in the document's coordinate-systems group.
            RelativeCoordinateSystemViewModels = new List<RelativeCoordinateSystemViewModel>();
            foreach (var globalCoordinateSystemModel in _markupModel.MarkupGroupModel.GraphicsModel.MarkupsModel.CoordinateSystemsModel.MarkupModels.OfType<CoordinateSystemModel>())
            {
                RelativeCoordinateSystemViewModels.Add(new RelativeCoordinateSystemViewModel(globalCoordinateSystemModel));
            }

            // Selects the entry holding the dimension's current system. If none matches, it falls
            // back to the first entry, and with an empty list RelativeTo stays null.
            RelativeTo = RelativeCoordinateSystemViewModels.Find(RelativeCoordinateSystemIsMatch) 
                         ?? RelativeCoordinateSystemViewModels.FirstOrDefault();
        }

        private void FillMarkupPropertiesFrom()
        {
            // Written to the field, not the Title property, so Validate does not run while the
            // dialog is still being filled.
            _title = _markupModel.Name;
            IsTitleEditable = _markupModel.IsTitleEditable;

            if (IsTextMarkup)
            {
                TitleTextFontAndColorOptionViewModel = new TextFontAndColorOptionViewModel(new TextFontAndColorOptionModel(null, null, @"Font", @"Color", @"BackgroundColor", false, new TextFontAndColor(_markupModel.NoteFont, _markupModel.NoteColor, _markupModel.NoteBackgroundColor)), _events, null, _windowManager, _userColorsList);
                ArrowColorOptionViewModel = new ColorOptionViewModel(new ColorOptionModel(null, @"ArrowColor", false, _markupModel.ArrowColor, null), _events, null, _userColorsList);
                LineColorOptionViewModel = new ColorOptionViewModel(new ColorOptionModel(null, @"LineColor", false, _markupModel.LineColor, null), _events, null, _userColorsList);
                FillRelativeTo();
                Description = _markupModel.Description;
            }

            Hyperlink = _markupModel.Hyperlink;
            Comments = _markupModel.Comments;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Subscribes to the private aggregator only while active, and OnDeactivate removes the
            // subscription.
            _events.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            _events.Unsubscribe(this);
            base.OnDeactivate(close);
        }

        public MarkupPropertiesViewModel(IWindowManager windowManager, IEventAggregator events, MarkupItemViewModel markupItemViewModel, List<Color> userColorsList)
        {
            _windowManager = windowManager;
            _userColorsList = userColorsList;
            // _markupModel, IsTextMarkup, _dimensionModel, _events and _hyperlinkEditViewModel
            // must all be set before FillMarkupPropertiesFrom, which reads every one of them.
            _markupModel = markupItemViewModel.MarkupModel;
            IsTextMarkup = _markupModel.MarkupData is MarkupTextData;
            _dimensionModel = _markupModel as DimensionModel;
            _events = new EventAggregator();
            _hyperlinkEditViewModel = new HyperlinkEditViewModel(windowManager, events, markupItemViewModel.MarkupGroupItemViewModel.BrowserMarkupsViewModel.DocumentBrowserViewModel, null);
            FillMarkupPropertiesFrom();
        }

        /// <summary>
        /// Identity match against the dimension's current relative coordinate system; used as the
        /// Find predicate in FillRelativeTo.
        /// </summary>
        private bool RelativeCoordinateSystemIsMatch(RelativeCoordinateSystemViewModel viewModel)
        {
            return ReferenceEquals(viewModel.CoordinateSystemModel, _dimensionModel.RelativeCoordinateSystem);
        }
    }
}
