/*
 * Re-tessellates selected assembly items with parameters taken from the import options. The
 * constructor copies the selection into a set, picks nine tessellation option models out of the
 * import options model by name and starts from the default tessellation kit. Apply writes each
 * option's NewValue into the kit and tessellates the representation-item components under every
 * selected item. It then redraws the selected view. Items that had at least one such component go
 * out together on the static TessellationChange stream, which is shared across all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using HPS;
using static HPS.Exchange;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Reactive;
using SpinFire.IO.Options;

namespace SpinFire.Graphics.Models
{
    public class ReTessellateModel
    {
        private const string ChordHeightRatioName = "TessellationChordHeightRatio";
        private const string ChordHeightLimitName = "TessellationChordHeightLimit";
        private const string GridAlignedName = "TessellationGridAligned";
        private const string TessellationUseCurvature = "TessellationUseCurvature";
        private const string AccurateTessellation = "AccurateTessellation";
        private const string AngleToleranceName = "TessellationAngleTolerance";
        private const string ChordLimitTypeName = "TessellationChordLimitType";
        internal const string MaxStitchLengthName = "TessellationMaximumStitchLength";
        /// <summary>
        /// Static, so subscribers receive changes from every instance.
        /// </summary>
        private static readonly BroadcastSubject<AssemblyItemModel[]> tessellationChange = new BroadcastSubject<AssemblyItemModel[]>();

        public static IObservable<AssemblyItemModel[]> TessellationChange => tessellationChange.AsObservable();


        private readonly Graphics3DModel _graphics3DModel;
        private readonly HashSet<AssemblyItemModel> _selectedAssemblyItemModels;

        private TessellationOptionsKit _kit;

        private TessellationLevelOptionModel _tessellationLevelOptionModel;
        private BoolOptionModel _isAccurateTessellationOptionModel;
        private BoolOptionModel _isGridAlignedOptionModel;
        private DoubleOptionModel _maxStitchLengthOptionModel;
        private DoubleOptionModel _toleranceOptionModel;
        private TessellationChordLimitTypeOptionModel _chordLimitTypeOptionModel;
        private DoubleOptionModel _chordHeightOptionModel;
        private DoubleOptionModel _chordHeightLimitOptionModel;
        private BoolOptionModel _isUseCurvatureOptionModel;

        public const string TessellationLevelName = "TessellationLevel";

        private void InitOptions()
        {
            // A name that is not found leaves its field null, and Apply would then throw
            // NullReferenceException. A matching name whose model has another type throws
            // InvalidCastException here.
            foreach (var optionModel in _graphics3DModel.ImportModel.OptionsModel.GetOptions())
            {
                switch (optionModel.OptionName)
                {
                    case TessellationLevelName:
                        _tessellationLevelOptionModel = (TessellationLevelOptionModel)optionModel;
                        break;
                    case AccurateTessellation:
                        _isAccurateTessellationOptionModel = (BoolOptionModel)optionModel;
                        break;
                    case GridAlignedName:
                        _isGridAlignedOptionModel = (BoolOptionModel)optionModel;
                        break;
                    case MaxStitchLengthName:
                        _maxStitchLengthOptionModel = (DoubleOptionModel)optionModel;
                        break;
                    case AngleToleranceName:
                        _toleranceOptionModel = (DoubleOptionModel)optionModel;
                        break;
                    case ChordLimitTypeName:
                        _chordLimitTypeOptionModel = (TessellationChordLimitTypeOptionModel)optionModel;
                        break;
                    case ChordHeightRatioName:
                        _chordHeightOptionModel = (DoubleOptionModel)optionModel;
                        break;
                    case ChordHeightLimitName:
                        _chordHeightLimitOptionModel = (DoubleOptionModel)optionModel;
                        break;
                    case TessellationUseCurvature:
                        _isUseCurvatureOptionModel = (BoolOptionModel)optionModel;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the representation-item children of the first level that has any; only when a
        /// level has none does it descend into every child. For example, if A has children B and C
        /// and only C is such an item, the result is just C, and nothing under B is searched.
        /// </summary>
        private List<HPS.Component> GetComponentChildrenWithTessellatedBody(HPS.Component parentComponent)
        {
            var subcomponents = parentComponent.GetSubcomponents();
            var componentsWithTessellationBody = subcomponents.Where(a => a.HasComponentType(HPS.Component.ComponentType.ExchangeRepresentationItemMask)).ToList();

            // If there is at least one body which can be tessellated, return it.
            if (componentsWithTessellationBody.Any())
                return componentsWithTessellationBody;

            // Else, continue searching in subcomponents.
            foreach (var childComponent in subcomponents)
            {
                componentsWithTessellationBody.AddRange(GetComponentChildrenWithTessellatedBody(childComponent));
            }

            return componentsWithTessellationBody;
        }

        private void ReTessellateSelectedComponents()
        {
            var changedAssemblyItemStack = new List<AssemblyItemModel>();
            foreach (var assemblyItemModel in _selectedAssemblyItemModels)
            {
                var componentsWithTessellationBody = GetComponentChildrenWithTessellatedBody(assemblyItemModel.Component);

                foreach (var component in componentsWithTessellationBody)
                {
                    new HPS.Exchange.Component(component).Tessellate(_kit);
                }

                // Items without tessellatable components keep their cached physical properties and
                // are not reported.
                if (componentsWithTessellationBody.Count <= 0)
                    continue;

                changedAssemblyItemStack.Add(assemblyItemModel);
                // Cached physical properties are cleared because the tessellation they came from
                // has just changed.
                assemblyItemModel.ResetCachedPhysicalPropertiesCalculationResult();
            }

            // Nothing is published when no item changed.
            if (changedAssemblyItemStack.Count > 0)
                tessellationChange.OnNext(changedAssemblyItemStack.ToArray());
        }

        public List<OptionModel> GetTessellationOptions()
        {
            // Entries are null for any option name that InitOptions did not find.
            return new List<OptionModel>
            {
                _tessellationLevelOptionModel,
                _chordLimitTypeOptionModel,
                _chordHeightOptionModel,
                _chordHeightLimitOptionModel,
                _toleranceOptionModel,
                _isAccurateTessellationOptionModel,
                _isUseCurvatureOptionModel,  
                _isGridAlignedOptionModel,
                _maxStitchLengthOptionModel
            };
        }

        public void Apply()
        {
            // Sets the preset level first. When that level is Custom, the block below calls
            // SetLevel again with the chord limit type, a chord value and the angle tolerance. The
            // Height type takes the chord height limit option, and any other type takes the chord
            // height ratio option.
            _kit.SetLevel(_tessellationLevelOptionModel.NewValue);
            // Accurate with grid alignment selects GridAccurate, accurate alone selects Accurate,
            // and otherwise Standard is used. The maximum stitch length is passed only when grid
            // alignment is on, and 0 is passed otherwise.
            _kit.SetAccuracy(_isAccurateTessellationOptionModel.NewValue ?
                    (_isGridAlignedOptionModel.NewValue ? 
                        HPS.Exchange.Tessellation.Accuracy.GridAccurate : 
                        HPS.Exchange.Tessellation.Accuracy.Accurate) : 
                    HPS.Exchange.Tessellation.Accuracy.Standard,
                false, 
                _isUseCurvatureOptionModel.NewValue, 
                _isGridAlignedOptionModel.NewValue ? _maxStitchLengthOptionModel.NewValue : 0);
            // This check uses NewValue, like the lines around it.
            if (_tessellationLevelOptionModel.NewValue == SpinFire.IO.Options.TessellationLevel.Custom)
                _kit.SetLevel(
                    _chordLimitTypeOptionModel.NewValue,
                    _chordLimitTypeOptionModel.NewValue == SpinFire.IO.Options.TessellationChordLimit.Height ? _chordHeightLimitOptionModel.NewValue : _chordHeightOptionModel.NewValue,
                    _toleranceOptionModel.NewValue);

            // The kit has to be fully set before components are tessellated with it.
            ReTessellateSelectedComponents();
            // The canvas is redrawn so the view shows the new meshes.
            _graphics3DModel.SelectedGraphicsView.Canvas.Update();
        }

        public ReTessellateModel(Graphics3DModel graphics3DModel, IEnumerable<AssemblyItemModel> selectedAssemblyItemModels)
        {
            _graphics3DModel = graphics3DModel;
            // ToHashSet drops duplicates, so an item passed twice is tessellated and reported
            // once.
            _selectedAssemblyItemModels = selectedAssemblyItemModels.ToHashSet();

            InitOptions();
            // The kit keeps default settings until Apply overwrites them from the options.
            _kit = TessellationOptionsKit.GetDefault();
        }
    }
}
