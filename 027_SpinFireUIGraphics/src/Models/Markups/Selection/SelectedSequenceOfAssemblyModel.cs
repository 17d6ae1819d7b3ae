/*
 * Gathers a sequence of assembly part picks in a 3D view. Each pick is a SelectedAssemblyModel
 * created with the current highlighting flags and with the keys of parts already picked excluded.
 * When moving to the next pick, a part that is in the previously selected list, or that matches a
 * pick already in this sequence, is refused without advancing. Otherwise a surface part selection
 * message is published on the UI thread before the base class starts the next item. The two
 * highlighting flags are copied to the current pick and to every listed pick whenever they change.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfAssemblyModel : SelectedSequenceOfItemModel<Interactive3DCanvas, Interactive3DView>
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Parts chosen before this sequence started. Assigning the list marks each part with the
        /// current EnableHighlightingOnSelect value.
        /// </summary>
        private List<AssemblyItemModel> _previouslySelectedAssemblyItemModels;

        private bool _enableHighlightingOnSelect;
        private bool _enableHighlighting;

        /// <summary>
        /// Setting the same value does nothing. A change is copied to the current pick and to every
        /// pick in the list, so all of them stay consistent.
        /// </summary>
        public bool EnableHighlightingOnSelect
        {
            get { return _enableHighlightingOnSelect; }
            set
            {
                if (_enableHighlightingOnSelect != value)
                {
                    _enableHighlightingOnSelect = value;
                    if (SelectedAssemblyModel != null)
                    {
                        SelectedAssemblyModel.EnableHighlightingOnSelect = _enableHighlightingOnSelect;
                    }
                    if (SelectedAssemblyModels != null)
                    {
                        foreach (var selectedAssemblyModel in SelectedAssemblyModels)
                        {
                            selectedAssemblyModel.EnableHighlightingOnSelect = _enableHighlightingOnSelect;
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
                    if (SelectedAssemblyModel != null)
                    {
                        SelectedAssemblyModel.EnableHighlighting = _enableHighlighting;
                    }
                    if (SelectedAssemblyModels != null)
                    {
                        foreach (var selectedAssemblyModel in SelectedAssemblyModels)
                        {
                            selectedAssemblyModel.EnableHighlighting = _enableHighlighting;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The setter walks the new list at once, so the value must not be null. Setting the flag
        /// on each part both styles and marks it for measurement.
        /// </summary>
        public List<AssemblyItemModel> PreviouslySelectedAssemblyItemModels
        {
            get => _previouslySelectedAssemblyItemModels;
            set
            {
                _previouslySelectedAssemblyItemModels = value;
                foreach (var assemblyItemModel in value)
                {
                    assemblyItemModel.SetHighlightForMeasurementStyle(EnableHighlightingOnSelect);
                    assemblyItemModel.IsSelectedForMeasurement = EnableHighlightingOnSelect;
                }
            }
        }

        public SelectedAssemblyModel SelectedAssemblyModel => this.SelectedSingleItemModel as SelectedAssemblyModel;
        /// <summary>
        /// Is null when the base list is null. Each item is cast, so the list must hold only
        /// SelectedAssemblyModel items.
        /// </summary>
        public List<SelectedAssemblyModel> SelectedAssemblyModels => SelectedSingleItemModels?.ConvertAll(o => (SelectedAssemblyModel) o);

        /// <summary>
        /// Reads the key from the current pick, so it needs a current pick to exist.
        /// </summary>
        public override string InformationMessageResourceKey => this.SelectedAssemblyModel.InformationMessageResourceKey;

        /// <summary>
        /// The new pick inherits both flags and excludes every key already picked;
        /// SelectedAssemblyModels must be non-null here.
        /// </summary>
        protected override SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView> CreateNextItem()
        {
            return new SelectedAssemblyModel(InteractiveCanvas, HighlightingSegmentKey)
            {
                EnableHighlighting = EnableHighlighting,
                EnableHighlightingOnSelect = EnableHighlightingOnSelect,
                ExcludeFromSelectionKeyList = SelectedAssemblyModels.Select(o => o.SelectedKey).ToArray()
            };
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the test means: the earlier list exists and
        /// contains the current part, or some listed pick has the same part. Either case returns at
        /// once with no message and no advance. For example, if part A was picked before the
        /// sequence, choosing A again leaves the sequence where it was.
        /// </summary>
        public override bool SelectNextItem()
        {
            if (SelectedAssemblyModel != null)
            {
                if (_previouslySelectedAssemblyItemModels != null &&
                    _previouslySelectedAssemblyItemModels.Any(o => SelectedAssemblyModel.AssemblyItemModel == o) ||
                    SelectedAssemblyModels.Any(o => o.AssemblyItemModel == SelectedAssemblyModel.AssemblyItemModel))
                {
                    return !SelectionFinished;
                }
                _eventAggregator.PublishOnUIThread(new SurfacePartAssemblySelectionMessage(SelectedAssemblyModel.AssemblyItemModel));
            }

            base.SelectNextItem();
            // The flag is reapplied to whichever item is current after the base class has
            // advanced.
            if (SelectedAssemblyModel != null)
            {
                SelectedAssemblyModel.EnableHighlightingOnSelect = EnableHighlightingOnSelect;
            }

            return !SelectionFinished;
        }

        /// <summary>
        /// The current pick's settings are applied after the base settings and, in restore, removed
        /// before them, so they nest inside the base.
        /// </summary>
        public override void SetupGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            base.SetupGraphicsViewSettings(interactive3DView);
            SelectedAssemblyModel?.SetupGraphicsViewSettings(interactive3DView);
        }

        public override void RestoreGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            SelectedAssemblyModel?.RestoreGraphicsViewSettings(interactive3DView);
            base.RestoreGraphicsViewSettings(interactive3DView);
        }

        /// <summary>
        /// Both highlighting flags start true, and the aggregator is kept for publishing selection
        /// messages.
        /// </summary>
        public SelectedSequenceOfAssemblyModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey) : base(interactive3DCanvas, highlightingSegmentKey)
        {
            _enableHighlightingOnSelect = true;
            _eventAggregator = events;
            _enableHighlighting = true;
        }
    }
}
