using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SpinFire.Common;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Exchange;
using SpinFire.Graphics.Caches;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO;
using SpinFire.Visualize;
using SpinFire.Visualize.Utilities;
using SpinFire.Common.Models;
using SpinFire.Common.EventArguments;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Filters;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.LinearAlgebra;
using IO = SpinFire.IO;
using Exchange = SpinFire.Exchange;

namespace SpinFire.Graphics.Models.Assembly {
	/// <summary>
	/// Base class for items that contribute to an assembly.
	/// </summary>
	public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem, IDisposable, IRegisterChanges, ITreeItem<ITreeBranchItem<AssemblyItemModel>> {
		#region Constants

		private const string FaceGroupingAttributeName = "__PRC_RESERVED_ATTRIBUTE";
		private const string KeepIfExternalAttributeName = "__PRC_EXTERNAL_ATTRIBUTE";
		private const string UnnamedKey = "unnamed";

		private const int ExtendFrustumAroundViewVolumeTolerancePercentage = 10;
		private const int ExtendFrustumAroundViewVolumeShortestDistanceFactor = 3;

		private readonly List<HPS.SegmentKey> _allKeysInSubtree;

		/// <summary>
		/// The name used for segment attribute storing filename.
		/// </summary>
		public const string FileNameAttributeName = "FileName";

		#endregion

		#region Fields

		private HPS.Key _key;
		private HPS.Type? _keyType;
		private HPS.SegmentKey _segmentKey;

		private AssemblyBranchItemModel _parent;

		private NullableTreeFlag<AssemblyItemModel> _isVisible;
		private NullableTreeFlag<AssemblyItemModel> _displaySurfacesAndSolids;
		private NullableTreeFlag<AssemblyItemModel> _displayCurveAndPolyWire;
		private NullableTreeFlag<AssemblyItemModel> _displayPoints;

		private bool _visible;

		private bool _isSelectable;
		private bool _isExpanded;
		private NullableTreeFlag<AssemblyItemModel> _isSelected;
		private bool _isInitialized;
		private bool _isStyleApplied;
		private bool _isLoaded;
		private bool _isLocked;

		private NullableTreeFlag<AssemblyItemModel> _hideCutMaterial;

		private bool _isPMIVisible;
		private bool _hasPMIs;
		private bool _hasMarkups;
		private bool _isReloading;

		private HashSet<PMIItemModel> _visiblePMIs;
		private HashSet<PMIItemModel> _hiddenPMIs;
		private IntPtr _exchangeEntity;
		private AssemblyItemDefaultStyleSettingsModel _defaultStyleSettings;
		private HashSet<MarkupModel> _markups;

		private RegisterChangesUtilities.State _state;
		private Color? _originalFrontColor;
		private Color? _originalBackColor;
		private HPS.KeyPath _keyPathToView;
		private CachedPhysicalPropertiesCalculationResult? _cachedPhysicalPropertiesCalculationResult;

		protected Color _itemFrontColor;
		protected Color _itemBackColor;

		protected HPS.KeyPath _keyPath;

		protected AssemblyItemModelCache _cache;
		protected bool _isHighlightedForAnnotation;
		private bool _isDisposed;

		private int _processingItemsCounter;
		private readonly AssemblyBranchItemModel _assemblyBranchItemModel;
		private readonly AssemblyItemType _type;
		private CADModelItemModel _cadModelItemModel;
		private readonly Graphics3DModel _graphics3DModel;
		private bool _isHighlighted;
		private string _name;
		private string _id;
		private string _originalID;
		private bool _isAssemblyItemViewModelSet;
		private IAssemblyItemViewModel _assemblyItemViewModel;
		private MaterialViewModel _selectedMaterial;
		private bool _hasUnloadedSurfaces;
		private Nullable<bool> _isIncludedInLayerFilters;
		private Nullable<bool> _isIncludedInEntityFilters;
		private CADLayerModel _cadLayerModel;
		private AssemblyPersistentKey _persistentKey;

		#endregion

		#region Events
		/// <summary>
		/// The event raised when value of <see cref="State"/> is changed.
		/// </summary>
		public event EventHandler<StateChangedEventArgs> StateChanged;
		#endregion

		#region Properties

		[CLSCompliant(false)]
		internal virtual Reference<ExchangePartitionDefinition> ExchangePartitionDefinitionReference { get { return null; } }

		bool ITreeItem<AssemblyBranchItemModel>.ExcludeFromTreeUtilitiesProcessing { get { return ExcludeFromTreeUtilitiesProcessing; } }

		protected float? AlphaValue { get; set; }

		/// <summary>
		/// Clears the cached volume and surface area.
		/// </summary>
		public void ResetCachedPhysicalPropertiesCalculationResult() {
			_cachedPhysicalPropertiesCalculationResult = null;
		}

		/// <summary>
		/// Gets the number of items being processed.
		/// </summary>
		public int ProcessingItemsCounter {
			get { return _processingItemsCounter; }
			protected set { _processingItemsCounter = value; }
		}

		/// <summary>
		/// To be accessed only by the AssemblyModel.State property
		/// </summary>
		public RegisterChangesUtilities.State State {
			get {
				return _state;
			}
			set {
				if (_state != value) {
					var previousState = _state;
					_state = value;
					// The previous and new values are passed so that handlers can tell which
					// transition happened.
					if (StateChanged != null && previousState != _state) {
						StateChanged(this, new StateChangedEventArgs(previousState, _state));
					}
				}
			}
		}

		/// <summary>
		/// Gets the associated branch item model.
		/// </summary>
		public AssemblyBranchItemModel AssemblyBranchItemModel {
			get { return _assemblyBranchItemModel; }
		}

		/// <summary>
		/// Can the <see cref="AssemblyItemModel"/> be copied?
		/// </summary>
		public virtual bool CanBeCopied
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the prototype id of the referenced assembly item, if any.
		/// </summary>
		public string PrototypeId {
			get {
				// A prototype id exists only for items backed by an assembly reference.
				if (ExchangePartitionDefinitionReference == null)
					return null;
				return ExchangePartitionDefinitionReference.Value.Uuid;
			}
		}

		/// <summary>
		/// Gets the prototype id, or the id if there is none.
		/// </summary>
		public string UniqueAssemblyId {
			get { return PrototypeId ?? Id; }
		}

		/// <summary>
		/// Gets the name of the referenced assembly item, or the name if there is none.
		/// </summary>
		public string UniqueAssemblyName {
			get {
				if (ExchangePartitionDefinitionReference == null)
					return Name;
				// If the referenced item has no name, the item's own name is used.
				return ExchangePartitionDefinitionReference.Value.ExchangeKey ?? Name;
			}
		}

		/// <summary>
		/// Indicates whether this item has been disposed.
		/// </summary>
		public bool IsDisposed {
			get { return _isDisposed; }
		}

		/// <summary>
		/// Gets the external metadata of the assembly item.
		/// </summary>
		public virtual ExternalMetadataAssemblyData ExternalMetadataAssemblyData {
			get { return null; }
		}

		/// <summary>
		/// Gets the type of the AssemblyItemModel instance.
		/// </summary>
		public AssemblyItemType Type {
			get {
				return _type;
			}
		}

		public Nullable<Color> OriginalFrontColor {
			get {
				// The original color is resolved lazily and only cached once it is found, so a
				// null result is tried again on the next read.
				if (!_originalFrontColor.HasValue) {
					var originalColor = GetColor(m => m.FrontFaceRGBA, FrontColor);
					if (originalColor.HasValue) {
						_originalFrontColor = originalColor;
					}
				}
				return _originalFrontColor;
			}
		}

		public Nullable<Color> OriginalBackColor {
			get {
				// The original color is resolved lazily and only cached once it is found, so a
				// null result is tried again on the next read.
				if (!_originalBackColor.HasValue) {
					var originalColor = GetColor(m => m.BackFaceRGBA, BackColor);
					if (originalColor.HasValue) {
						_originalBackColor = originalColor;
					}
				}
				return _originalBackColor;
			}
		}

		/// <summary>
		/// Gets the sibling models.
		/// </summary>
		public IEnumerable<AssemblyItemModel> SiblingModels {
			get {
				// An item with no parent has no siblings, so an empty sequence is returned.
				if (Parent == null) {
					return new List<AssemblyItemModel>();
				}
				// The siblings are filtered lazily, so each enumeration reflects the current
				// children of the parent.
				return Parent.Children.Where(child => child != this);
			}
		}

		public virtual bool ContainsSolidsOnly {
			get { return false; }
		}

		/// <summary>
		/// The alpha value for transparency.
		/// </summary>
		public virtual float Alpha {
			get {
				
				HPS.MaterialMappingKit mappingKit;
				// When a material mapping exists, the diffuse alpha is read from it and overwrites
				// AlphaValue. The stored value is only used when there is no mapping.
				if (GetMaterialMapping(out mappingKit)) {

					HPS.Material.Type type;
					HPS.RGBAColor color;

					string texture_path;
					HPS.MatrixKit texture_matrix;
					mappingKit.ShowFaceChannel(HPS.Material.Channel.DiffuseColor, out type, out color, out texture_path, out texture_matrix);
					AlphaValue = color.alpha;
					return AlphaValue.Value;
				}

				// An item with no mapping and no stored alpha reads as fully opaque, which is 1.0.
				if (!AlphaValue.HasValue)
					return 1.0f;

				return AlphaValue.Value;
			}

			set
			{
				AlphaValue = value;
				Graphics3DModel.SetAlphaForAssemblyItem(this, value, Graphics3DModel.AssociatedViewIndex);
			}
		}

		/// <summary>
		/// Returns the type of the key or null if <see cref="Key"/> is not set.
		/// </summary>
		public HPS.Type? KeyType {
			get {
				// The key type is only cached once a key exists. Assigning Key clears this cache.
				if (!_keyType.HasValue && Key != null) { 
					_keyType = Key.Type();
				}
				return _keyType;
			}
		}

		/// <summary>
		/// Returns the HPS.Key associated with this display item.
		/// </summary>
		public HPS.Key Key {
			get {
				// The first top-level key of the component is used. When the component has no
				// keys, Key stays null and is looked up again on every read.
				if (_key == null && Component != null) {
					var topLevelKeys = Component.GetKeys();
					if (topLevelKeys.Length > 0)
						_key = topLevelKeys[0];
				}
				return _key;
			}
			protected set {
				_key = value;
				_keyType = null;
			}
		}

		/// <summary>
		/// The graphics segment key (if applicable; otherwise it is null).
		/// </summary>
		public HPS.SegmentKey SegmentKey {
			get {
				// The segment key is only created when the key is a segment key, so for other key
				// types SegmentKey stays null.
				if (_segmentKey == null && Key != null && KeyType == HPS.Type.SegmentKey) {
					_segmentKey = new HPS.SegmentKey(Key);
				}
				return _segmentKey;
			}
			protected set { _segmentKey = value; }
		}

		/// <summary>
		/// Gets <see cref="CADModelItemModel"/>.
		/// </summary>
		public CADModelItemModel CADModelItemModel {
			get { return _cadModelItemModel; }
			private set { _cadModelItemModel = value; }
		}

		/// <summary>
		/// Finds <see cref="CADModelItemModel"/> instances that are not children of another <see cref="CADModelItemModel"/> instance.
		/// </summary>
		public CADModelItemModel RootCADModelItemModel {
			get {
				if (CADModelItemModel != null) {
					return
						CADModelItemModel.Type != AssemblyItemType.SubassemblyItem
							? CADModelItemModel
							: CADModelItemModel.Parent.RootCADModelItemModel;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the associated graphics3D model.
		/// </summary>
		public Graphics3DModel Graphics3DModel { get { return _graphics3DModel; } }

		/// <summary>
		/// Indicates whether the item is excluded from its parent <see cref="SpinFire.Graphics.Models.Assembly.AssemblyBranchItemModel.Children"/> collection.
		/// </summary>
		public virtual bool ExcludeFromTreeUtilitiesProcessing { get; set; }

		/// <summary>
		/// Indicates whether the item is part of the current measurement.
		/// </summary>
		public bool IsSelectedForMeasurement { get; set; }

		/// <summary>
		/// Indicates whether this item and its subtree are visible.
		/// </summary>
		public Nullable<bool> IsVisible {
			get { return _isVisible.Value; }
			// A null value is treated as false, so assigning null hides the item and its subtree.
			// The change applies to the associated view, and this item is passed in as the
			// initiator.
			set { SetIsVisible(value.GetValueOrDefault(), Graphics3DModel.AssociatedViewIndex); }
		}

		/// <summary>
		/// Indicates whether this item is visible or hidden.
		/// </summary>
		public bool Visible {
			// The getter returns the inverse of the stored flag, so a stored value of false reads
			// as visible.
			get { return !_visible; }
		}

		/// <summary>
		/// Indicates whether this item is highlighted.
		/// </summary>
		public bool IsHighlighted {
			get { return _isHighlighted; }
			protected set { _isHighlighted = value; }
		}

		/// <summary>
		/// The front color.
		/// </summary>
		public Color FrontColor {
			get {
				Color? frontColor;
				Color? _;

				// The front color is read from the styles. When no color is found, the last known
				// front color is returned unchanged.
				GetColors(out _, out frontColor, false, true);

				if (frontColor.HasValue)
					_itemFrontColor = frontColor.Value;

				return _itemFrontColor;
			}
			set {
				// The setter compares against the current resolved color, so setting the same
				// color adds no style.
				if (FrontColor != value)
					SetColor(SegmentStateStyle.StyleType.FrontColor, value);
			}
		}

		/// <summary>
		/// The back color.
		/// </summary>
		public Color BackColor {
			get {
				Color? backColor;
				Color? _;

				// The back color is read from the styles. When no color is found, the last known
				// back color is returned unchanged.
				GetColors(out backColor, out _, true, false);

				if (backColor.HasValue)
					_itemBackColor = backColor.Value;

				return _itemBackColor;
			}
			set {
				if (BackColor != value)
					SetColor(SegmentStateStyle.StyleType.BackColor, value);
			}
		}

		/// <summary>
		/// Indicates whether to display the surfaces and solids.
		/// </summary>
		public bool DisplaySurfacesAndSolids {
			// A null tree flag counts as displayed; only an explicit false hides the geometry.
			get { return _displaySurfacesAndSolids.Value != false; }
			set { SetDisplaySurfacesAndSolids(value, Graphics3DModel.AssociatedViewIndex); }
		}

		/// <summary>
		/// Indicates whether to display the curves and wires.
		/// </summary>
		public bool DisplayCurveAndPolyWire {
			// A null tree flag counts as displayed; only an explicit false hides curves and wires.
			get { return _displayCurveAndPolyWire.Value != false; }
			set { SetDisplayCurveAndPolyWire(value, Graphics3DModel.AssociatedViewIndex); }
		}

		/// <summary>
		/// Indicates whether to display the points.
		/// </summary>
		public bool DisplayPoints {
			// A null tree flag counts as displayed; only an explicit false hides points.
			get { return _displayPoints.Value != false; }
			set { SetDisplayPoints(value, Graphics3DModel.AssociatedViewIndex); }
		}

		/// <summary>
		/// Indicates whether to hide cut material for this item.
		/// </summary>
		public bool HideCutMaterial {
			// A null flag counts as true here, so cut material is hidden unless the flag is
			// explicitly false.
			get { return _hideCutMaterial.Value != false; }
			set { SetWhetherCutMaterialIsHidden(value, Graphics3DModel.AssociatedViewIndex); }
		}

		/// <summary>
		/// Returns the color for section profile.
		/// </summary>
		public virtual Nullable<Color> SectionProfileColor {
			get {
				HPS.MaterialMappingKit materialMappingKit;

				// An item without a key takes the section color of its first child, or null when
				// it has no children.
				if (Key == null && AssemblyBranchItemModel != null) {
					return AssemblyBranchItemModel.Children.Count == 0 ? null : AssemblyBranchItemModel.Children[0].SectionProfileColor;
				}

				if (!GetMaterialMapping(out materialMappingKit))
					return null;

				HPS.Material.Type type;
				HPS.MaterialKit materialKit;
				float texturepositioningMatrix;
				materialMappingKit.ShowCutFaceMaterial(out type, out materialKit, out texturepositioningMatrix);

				HPS.RGBAColor diffuseColor;
				materialKit.ShowDiffuseColor(out diffuseColor);

				return SpinFire.Graphics.Utilities.ColorUtilities.ColorFromRGBAColor(diffuseColor);
			}
			set {
				// Set material for self, as well as all Solids in subtree
				Graphics3DModel.SetSectionProfileColorForAssemblyItem(this, value, -1);
			}
		}

		/// <summary>
		/// The selected material.
		/// </summary>
		public MaterialViewModel SelectedMaterial {
			get { return _selectedMaterial; }
			set {
				// Climb up the hierarchy if single parent has no siblings.
				var root = this;
				// This climbs while the parent has exactly one assembly part, so a material picked
				// on a lone child lands on the highest ancestor that still has a single part.
				while (root.Parent != null && GetAssemblyItemParts(root.Parent).ToArray().Length == 1)
					root = root.Parent;

				SetMaterial(root.TryGetParentProductOccurrenceAndCheckSiblings(), value);
			}
		}

		/// <summary>
		/// Gets the parent branch.
		/// </summary>
		public AssemblyBranchItemModel Parent {
			get { return _parent; }
			private set {
				_parent = value;
				// Level is kept as the parent's level plus one, and a root item is at level 0.
				// Reassigning the parent recomputes only this item's level, not its descendants'
				// levels.
				Level = _parent != null ? _parent.Level + 1 : 0;
			}
		}
		ITreeBranchItem<AssemblyItemModel> ITreeItem<ITreeBranchItem<AssemblyItemModel>>.Parent { get { return Parent; } }

		/// <summary>
		/// Gets the depth of the item in its tree.
		/// </summary>
		public int Level { get; private set; }

		/// <summary>
		/// Gets the HPS component.
		/// </summary>
		public HPS.Component Component { get; protected set; }

		/// <summary>
		/// The name of the display item.
		/// </summary>
		public string Name {
			get {
				return _name;
			}

			set {
				_name = value;
			}
		}

		/// <summary>
		/// The string Id that will be output in the prc.
		/// </summary>
		public string Id {
			get { return _id; }
			protected set {
				_id = value;
			}
		}

		/// <summary>
		/// The original string Id from the CAD file, will be null if not given.
		/// </summary>
		public string OriginalID {
			get { return _originalID; }
			protected set {
				_originalID = value;
			}
		}

		/// <summary>
		/// Whether or not the AssemblyItemModel has a component.
		/// </summary>
		public bool HasComponent {
			get { return Component != null; }
		}

		/// <summary>
		/// Gets the 'MATRIX:NET_MODELLING' from the key path to the item (combining all traversed CAD modelling matrices). Override to support other formats. 
		/// </summary>
		public virtual HPS.MatrixKit NetModellingMatrix {
			get {
				HPS.MatrixKit prcModellingMatrix;
				// If no net modelling matrix is found, a default matrix kit is returned.
				if (GetKeyPath(Graphics3DModel.SelectedGraphics3DView).ShowNetModellingMatrix(out prcModellingMatrix))
					return prcModellingMatrix;
				return new HPS.MatrixKit();
			}
		}

		/// <summary>
		/// Gets an HPS search results iterator over the shells below <see cref="SegmentKey" />.
		/// </summary>
		public HPS.SearchResultsIterator ShellIterator {
			get {
				// Without a component or segment, an empty iterator is returned instead of null.
				if (Component == null || SegmentKey == null) {
					return new HPS.SearchResults().GetIterator();
				}

				HPS.SearchResults searchResults;
				SegmentKey.Find(HPS.Search.Type.Shell, HPS.Search.Space.Subsegments, out searchResults);
				return searchResults.GetIterator();
			}
		}

		/// <summary>
		/// Gets or sets <see cref="IAssemblyItemViewModel"/>.
		/// </summary>
		public IAssemblyItemViewModel AssemblyItemViewModel {
			get { return _assemblyItemViewModel; }
			set {
				// This flag records that the view model was assigned, even when the assigned value
				// is null.
				_isAssemblyItemViewModelSet = true;
				_assemblyItemViewModel = value;
			}
		}

		/// <summary>
		/// Gets whether the surfaces are not unloaded yet in case of the surface on demand mode.
		/// </summary>
		public bool HasUnloadedSurfaces { get { return _hasUnloadedSurfaces; } set { _hasUnloadedSurfaces = value; } }

		public Nullable<bool> IsIncludedInLayerFilters {
			get { return _isIncludedInLayerFilters; }
			set { _isIncludedInLayerFilters = value; }
		}

		public Nullable<bool> IsIncludedInEntityFilters {
			get { return _isIncludedInEntityFilters; }
			set { _isIncludedInEntityFilters = value; }
		}

		public Nullable<bool> IsIncludedInFilters {
			// Each of the two filter flags is optional, and a null flag is ignored. When both
			// flags are set, the item is included only if both are true. When neither flag is set,
			// the result is null.
			get {
				Nullable<bool> value = null;
				if (IsIncludedInLayerFilters.HasValue) {
					value = IsIncludedInLayerFilters.Value;
				}
				if (IsIncludedInEntityFilters.HasValue) {
					value = value.HasValue ? value.Value && IsIncludedInEntityFilters.Value : IsIncludedInEntityFilters.Value;
				}
				return value;
			}
		}

		public CADLayerModel CADLayerModel {
			get { return _cadLayerModel; }
			private set { _cadLayerModel = value; }
		}

		/// <summary>
		/// Gets or sets the way to identify this instance between sessions.
		/// </summary>
		public AssemblyPersistentKey PersistentKey {
			get { return _persistentKey; }
			protected set { _persistentKey = value; }
		}

		public double Volume {
			get {
				var volumeAndArea = GetCachedPhysicalPropertiesCalculationResult();
				// Volume reads as 0 when there is no cached or computed result.
				if (volumeAndArea == null)
					return 0;

				return volumeAndArea.Value.value.Volume;
			}
		}

		public double SurfaceArea {
			get {
				var volumeAndArea = GetCachedPhysicalPropertiesCalculationResult();
				// Surface area reads as 0 when there is no cached or computed result.
				if (volumeAndArea == null)
					return 0;
				return volumeAndArea.Value.value.Area;
			}
		}

		#region IAssemblyTreeValidatable

		/// <summary>
		/// Gets whether this assembly item is selectable part of the tree
		/// </summary>
		public bool IsSelectableAssemblyPart {
			get {
				// The && binds tighter than the ||, so the result is: either a product occurrence
				// containing solids only, or this item and its siblings all being solids.
				return Type == AssemblyItemType.ProductOccurrence && ContainsSolidsOnly || AreThisAndSiblingsOfEqualType(AssemblyItemType.Solid);
			}
		}

		/// <summary>
		/// Gets the <see cref="AssemblyItemModelCache"/>.
		/// </summary>
		public AssemblyItemModelCache Cache {
			// The cache is created on first access and then reused.
			get { return _cache ?? (_cache = new AssemblyItemModelCache(this)); }
		}
		#endregion /IAssemblyTreeValidatable

		/// <summary>
		/// Flag indicating if front face color has been changed
		/// </summary>
		public bool? IsFrontFaceColorChanged { get { return IsModified(c => c.FrontColor != null); } }

		/// <summary>
		/// Flag indicating if front face color has been changed for the changed item or styled below it
		/// </summary>
		public bool? IsCurrentItemOrBelowFrontFaceColorChanged { get { return IsModified(c => c.FrontColor != null, false); } }

		/// <summary>
		/// Flag indicating if back face color has been changed
		/// </summary>
		public bool? IsBackFaceColorChanged { get { return IsModified(c => c.BackColor != null); } }

		/// <summary>
		/// Flag indicating if alpha value has been changed
		/// </summary>
		public bool? IsAlphaChanged { get { return IsModified(c => c.Alpha != null); } }

		/// <summary>
		/// Flag indicating if render mode has been changed
		/// </summary>
		public bool? IsRenderModeChanged { get { return IsModified(c => c.RenderMode != null, true); } }

		/// <summary>
		/// Gets the key path from this item's segment to the view.
		/// </summary>
		public HPS.KeyPath KeyPathToView {
			get {
				// The path is built once and never rebuilt. It uses the item's own segment when it
				// has one. Otherwise a scene item uses the model segment, and any other item uses
				// its parent's segment. If none of these exist, the path stays empty.
				if (_keyPathToView == null) {
					_keyPathToView = new HPS.KeyPath();
					if (SegmentKey == null) {
						if (this is SceneItemModel)
							_keyPathToView.PushBack(Graphics3DModel.ModelSegmentKey);
						else if (Parent?.SegmentKey != null)
							_keyPathToView.PushBack(Parent.SegmentKey);
					}
					else {
						_keyPathToView.PushBack(SegmentKey);
					}
				}
				return _keyPathToView;
			}
		}

		#endregion //Properties

		#region Private methods

		/// <summary>
		/// This returns the cached volume and area when present. A cached value is returned even if
		/// includeChildren differs from the call that filled it.
		/// </summary>
		private CachedPhysicalPropertiesCalculationResult? GetCachedPhysicalPropertiesCalculationResult(bool? includeChildren = default) {
			if (_cachedPhysicalPropertiesCalculationResult != null)
				return _cachedPhysicalPropertiesCalculationResult;

			// Reuse parent's computation due to complexity of product occurrence
			if (_parent != null && _parent.Children.Count == 1 && _parent._cachedPhysicalPropertiesCalculationResult != null) {
				_cachedPhysicalPropertiesCalculationResult = _parent._cachedPhysicalPropertiesCalculationResult;
				return _parent._cachedPhysicalPropertiesCalculationResult;
			}

			// A null result is stored as well, so the computation runs again on the next call.
			_cachedPhysicalPropertiesCalculationResult = ComputePhysicalPropertiesCalculationResult(includeChildren);
			return _cachedPhysicalPropertiesCalculationResult;
		}


		private static void ReloadComponents(Graphics3DModel graphics3DModel, List<AssemblyBranchItemModel> productOccurrenceItemModels, AssemblyItemModel.SegmentStateModelTree?[] productOccurrenceSegmentStateModelTrees, ProgressNotifierModel notifier) {
			// Surfaces are reloaded immediately only when surfaces-on-demand is off.
			graphics3DModel.ReloadComponents(productOccurrenceItemModels, !graphics3DModel.IsSurfacesOnDemandEnabled);

			// Each reloaded subassembly is notified and its styles are invalidated before the
			// styles of the product occurrences are reloaded.
			foreach (var subAssemblyItemModel in productOccurrenceItemModels.SelectMany(pmi => pmi.RecursivelyGetAssemblyItemsByType<SubassemblyItemModel>())) {
				subAssemblyItemModel.OnComponentReloaded();
				subAssemblyItemModel.RecursivelyInvalidateStyles();
			}

			// Invalidate all styles
			foreach (var productOccurrenceItemModel in productOccurrenceItemModels) {
				productOccurrenceItemModel.RecursivelyReloadKeysInStyles();
				productOccurrenceItemModel.InvalidateStateModelStylesAffectedByKeyPath();
			}


			// Several product occurrences can share one CAD model, and the set makes sure each
			// model's styles and annotations are rebuilt only once.
			var modelItemModels = new HashSet<CADModelItemModel>();
			foreach (var productOccurrenceItemModel in productOccurrenceItemModels) {
				var modelItemModel = productOccurrenceItemModel.CADModelItemModel;
				if (modelItemModels.Add(modelItemModel)) {
					modelItemModel.RecursivelyInvalidateStylesForGeometry();
					modelItemModel.RecursivelyApplyStyles();

					// CAD models and scenes have their root annotations replaced as a whole. Other
					// occurrences remove only their own PMIs and views before extracting them
					// again.
					if (productOccurrenceItemModel.Type == AssemblyItemType.CADModel || productOccurrenceItemModel.Type == AssemblyItemType.Scene) {
						graphics3DModel.AnnotationSceneItemModel.RemoveCADSubAssemblyRootModelAnnotations(modelItemModel);
						graphics3DModel.AnnotationSceneItemModel.ExtractChildrenFromComponent(modelItemModel);
					}
					else {
						// The ToArray makes a snapshot, so removing annotations does not change
						// the sequence while it is being walked.
						foreach (var annotationItemModel in productOccurrenceItemModel.GetAllAssemblyItemsByTwoTypes<AssemblyItemModel>(AssemblyItemType.PMI, AssemblyItemType.View).ToArray())
							graphics3DModel.AnnotationSceneItemModel.RemoveAnnotation(annotationItemModel);

						graphics3DModel.AnnotationSceneItemModel.ExtractChildrenFromComponent(productOccurrenceItemModel);
					}
					modelItemModel.FixPMIsVisibility(new List<AssemblyItemModel>());
				}
			}

			// Saved state trees are matched to occurrences by index. This step runs last so that
			// saved states override the restyling done above, and a null entry means there is no
			// saved state for that occurrence.
			for (int i = 0; i < productOccurrenceItemModels.Count; ++i) {
				if (productOccurrenceSegmentStateModelTrees[i] != null)
					productOccurrenceSegmentStateModelTrees[i].Value.ApplySegmentStateModelTree(productOccurrenceItemModels.ElementAt(i));
			}
			notifier.StepCompleted();
		}

		private static Nullable<Color> GetColorForSegmentStateModelStyle(AssemblyItemModel assemblyItemModel, SegmentStateStyle.StyleType styleType, int targetViewIndex, SegmentStateStyle.Layer layer) {
			switch (styleType) {
				case SegmentStateStyle.StyleType.FrontColor:
				case SegmentStateStyle.StyleType.BackColor:
				case SegmentStateStyle.StyleType.SectionProfileColor:
					// Walk up the tree to the root node to look for a color
					var current = assemblyItemModel;
					Nullable<Color> result = null;
					// The walk stops at the scene item, or at the first ancestor whose style is
					// set for this view and layer. If no ancestor sets a style, the result is
					// null.
					while (current.Type != AssemblyItemType.Scene) {
						if (current.IsStyleSet(styleType, targetViewIndex, layer)) {
							switch (styleType) {
								case SegmentStateStyle.StyleType.FrontColor:
									result = current.FrontColor;
									break;
								case SegmentStateStyle.StyleType.BackColor:
									result = current.BackColor;
									break;
								case SegmentStateStyle.StyleType.SectionProfileColor:
									result = current.SectionProfileColor;
									break;
							}
							break;
						}
						// This walk assumes every chain of parents ends at a scene item.
						current = current.Parent;
					}
					return result;
			}
			return null;
		}

		private static void AccumulateClippedBounding(HPS.Point[] tripletsInCoordSystem, Markups.CoordinateSystemModel coordinateSystemModel, ref HPS.Point[] boundingBox) {
			// Points are moved into the given coordinate system before they are added to the box.
			// A null system keeps them in their current space.
			if (coordinateSystemModel != null) {
				tripletsInCoordSystem = coordinateSystemModel.GetPointsInTransformedCoordinateSpace(tripletsInCoordSystem);
			}

			BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(tripletsInCoordSystem, ref boundingBox);
		}
		#endregion
	}
}
