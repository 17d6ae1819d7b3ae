/*
 * Gathers a sequence of drawing item picks in a 2D view. Each pick is a SelectedDrawingModel that
 * carries the current highlighting flags. Advancing refuses an item that was selected before the
 * sequence or that matches a pick already in it, returning without moving on. New picks get no
 * exclusion list of selected keys, so repeats are caught only at that advancing step. An accepted
 * pick is announced with a DrawingItemSelectedMessage on the UI thread before the base class
 * starts the next item, and the highlighting flags are copied to every pick whenever they change.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfDrawingModel : SelectedSequenceOfItemModel<Interactive2DCanvas, Interactive2DView>
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Items chosen before this sequence started. Assigning the list styles and marks each item
        /// using the current EnableHighlightingOnSelect value.
        /// </summary>
        private List<DrawingItemModel> _previouslySelectedDrawingItemModels;

        private bool _enableHighlightingOnSelect;
        private bool _enableHighlighting;

        private SelectionModeOptionModel.SelectionMode _selectionMode;

        public SelectionModeOptionModel.SelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set { _selectionMode = value; }
        }

        /// <summary>
        /// Setting the same value does nothing. A change is copied to the current pick and to every
        /// pick in the list.
        /// </summary>
        public bool EnableHighlightingOnSelect
        {
            get { return _enableHighlightingOnSelect; }
            set
            {
                if (_enableHighlightingOnSelect != value)
                {
                    _enableHighlightingOnSelect = value;
                    if (SelectedDrawingModel != null)
                    {
                        SelectedDrawingModel.EnableHighlightingOnSelect = _enableHighlightingOnSelect;
                    }
                    if (SelectedDrawingModels != null)
                    {
                        foreach (var selectedDrawingModel in SelectedDrawingModels)
                        {
                            selectedDrawingModel.EnableHighlightingOnSelect = _enableHighlightingOnSelect;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same propagation as EnableHighlightingOnSelect, applied to the plain highlighting flag.
        /// </summary>
        public bool EnableHighlighting
        {
            get { return _enableHighlighting; }
            set
            {
                if (_enableHighlighting != value)
                {
                    _enableHighlighting = value;
                    if (SelectedDrawingModel != null)
                    {
                        SelectedDrawingModel.EnableHighlighting = _enableHighlighting;
                    }
                    if (SelectedDrawingModels != null)
                    {
                        foreach (var selectedDrawingModel in SelectedDrawingModels)
                        {
                            selectedDrawingModel.EnableHighlighting = _enableHighlighting;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The setter walks the new list immediately, so the value must not be null. Each item gets
        /// both the measurement highlight style and the selected-for-measurement mark.
        /// </summary>
        public List<DrawingItemModel> PreviouslySelectedDrawingItemModels
        {
            get => _previouslySelectedDrawingItemModels;
            set
            {
                _previouslySelectedDrawingItemModels = value;
                foreach (var drawingItemModel in value)
                {
                    drawingItemModel.SetHighlightForMeasurementStyle(EnableHighlightingOnSelect);
                    drawingItemModel.IsSelectedForMeasurement = EnableHighlightingOnSelect;
                }
            }
        }

        public SelectedDrawingModel SelectedDrawingModel => this.SelectedSingleItemModel as SelectedDrawingModel;
        /// <summary>
        /// Is null when the base list is null. Each item is cast, so the list must hold only
        /// SelectedDrawingModel items.
        /// </summary>
        public List<SelectedDrawingModel> SelectedDrawingModels => SelectedSingleItemModels?.ConvertAll(o => (SelectedDrawingModel)o);

        /// <summary>
        /// Reads the key from the current pick, so a current pick must exist when this is read.
        /// </summary>
        public override string InformationMessageResourceKey => this.SelectedDrawingModel.InformationMessageResourceKey;

        /// <summary>
        /// Unlike the 3D assembly sequence, no keys are excluded here, so an item already picked
        /// can be picked again and is only refused in SelectNextItem.
        /// </summary>
        protected override SelectedSingleItemModel<Interactive2DCanvas, Interactive2DView> CreateNextItem()
        {
            return new SelectedDrawingModel(InteractiveCanvas, HighlightingSegmentKey)
            {
                EnableHighlighting = EnableHighlighting,
                EnableHighlightingOnSelect = EnableHighlightingOnSelect
            };
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, an item is refused when the earlier list
        /// exists and contains it, or when any listed pick refers to the same drawing item. A
        /// refused item returns at once without a message or an advance.
        /// </summary>
        public override bool SelectNextItem()
        {
            if (SelectedDrawingModel != null)
            {
                if (_previouslySelectedDrawingItemModels != null &&
                    _previouslySelectedDrawingItemModels.Any(o => SelectedDrawingModel.DrawingItemModel == o) ||
                    SelectedDrawingModels.Any(o => o.DrawingItemModel == SelectedDrawingModel.DrawingItemModel))
                {
                    return !SelectionFinished;
                }
                // The message is published only for an accepted pick and before the base class
                // moves on.
                _eventAggregator.PublishOnUIThread(new DrawingItemSelectedMessage(
                    SelectedDrawingModel.DrawingItemModel, false, true));
            }
            base.SelectNextItem();
            // The flag is reapplied to whichever item is current after the base class has
            // advanced.
            if (SelectedDrawingModel != null)
            {
                SelectedDrawingModel.EnableHighlightingOnSelect = EnableHighlightingOnSelect;
            }

            return !SelectionFinished;
        }

        /// <summary>
        /// The current pick's settings are applied after the base settings and, in restore, removed
        /// before them, so they nest inside the base.
        /// </summary>
        public override void SetupGraphicsViewSettings(Interactive2DView interactive2DView)
        {
            base.SetupGraphicsViewSettings(interactive2DView);
            SelectedDrawingModel?.SetupGraphicsViewSettings(interactive2DView);
        }

        public override void RestoreGraphicsViewSettings(Interactive2DView interactive2DView)
        {
            SelectedDrawingModel?.RestoreGraphicsViewSettings(interactive2DView);
            base.RestoreGraphicsViewSettings(interactive2DView);
        }

        /// <summary>
        /// Both highlighting flags start true, and the aggregator is kept for publishing selection
        /// messages.
        /// </summary>
        public SelectedSequenceOfDrawingModel(IEventAggregator events, Interactive2DCanvas interactive2DCanvas, SegmentKey highlightingSegmentKey)
            : base(interactive2DCanvas, highlightingSegmentKey)
        {
            _enableHighlightingOnSelect = true;
            _eventAggregator = events;
            _enableHighlighting = true;
        }
    }

}
