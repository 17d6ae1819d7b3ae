/*
 * Exposes the 3D viewer's settings to a categorized properties panel and pushes them to a 3D
 * canvas when applied. Each public property finds, in the inherited Options collection, the option
 * view model whose OptionModel equals the matching member of the Viewer3DOptionsModel. It then
 * caches that view model in a private field. The LocalizedCategory and LocalizedDisplayName
 * attributes on each property give its group and label. ApplySettings hands the whole options
 * model to the Interactive3DCanvas. The constructor passes the options model's ImportExportModel
 * to the base container.
 */
using Caliburn.Micro;

using SpinFire.Common.Attributes;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;

using System.Linq;

namespace SpinFire.Viewer.ViewModels
{
	/// <summary>
	/// Properties3DContainerViewModel - exposes the 3D viewer options as categorized OptionViewModels
	/// and applies the settings to the 3D canvas.
	/// </summary>
	[LocalizedDisplayName("Viewer3DSettings")]
	public class Properties3DContainerViewModel : PropertiesContainerViewModel
	{
		/// <summary>
		/// Supplies the option models each property is matched against, and is the object
		/// ApplySettings sends to the canvas, so lookups and applied values come from the same
		/// instance.
		/// </summary>
		private readonly Viewer3DOptionsModel m_viewer3DOptionsModel;
		/// <summary>
		/// Receives the settings when ApplySettings runs; this class does not read from it.
		/// </summary>
		private readonly Interactive3DCanvas m_interactive3DCanvas;

		/// <summary>
		/// Each backing field stays null until its property is first read, then holds the matched
		/// view model for the life of this object; later changes to Options are not seen once a
		/// field is set.
		/// </summary>
		private ColorOptionViewModel m_highlightColor;
		private BoolOptionViewModel m_trueColorMode;
		private ColorOptionViewModel m_highlightedEdgeColor;
		private ColorOptionViewModel m_selectedEdgeColor;
		private ColorOptionViewModel m_edgeColor;
		private ColorOptionViewModel m_gridLineColor;
		private ColorOptionViewModel m_markupLineColor;
		private ColorOptionViewModel m_markupArrowColor;
		private ColorOptionViewModel m_selectablePointColor;
		private EnumOptionViewModel m_decimalPlaces;
		private EnumOptionViewModel m_scaleBarLocation;
		private EnumOptionViewModel m_axisTriadLocation;
		private EnumOptionViewModel m_navigationCubeLocation;
		private TextFontAndColorOptionViewModel m_labelsTextFontAndColor;
		private EnumOptionViewModel m_compressBRep;
		private OptionViewModel m_includeBRep;
		private OptionViewModel m_compressTessellation;
		private OptionViewModel m_savePreview3D;
		private OptionViewModel m_cullingEnabled;
		private OptionViewModel m_profileEdgesAndFacesOnSectionCutEnabled;
		private EnumOptionViewModel m_cullingLevel;
		private OptionViewModel m_backfaceCulling;
		private OptionViewModel m_depthPeelingLayersEnabled;
		private EnumOptionViewModel m_depthPeelingLayers;
		private OptionViewModel m_antiAliasing;
		private EnumOptionViewModel m_gridRulerUnit;
		private ColorOptionViewModel m_rulerBackgroundColorViewModel;
		private ColorOptionViewModel m_rulerTextColorViewModel;
		private OptionViewModel m_autoZoomFitEnabled;
		private OptionViewModel m_ShowMeasurementInformationPanel;
		private OptionViewModel m_ShowNoteInformationPanel;
		private OptionViewModel m_IsLockToolEnabled;

		/// <summary>
		/// Each property below follows the same lazy lookup; only the category, display name,
		/// option model member and cast differ.
		/// </summary>
		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("HighlightColorOption")]
		public ColorOptionViewModel HighlightColor
		{
			// For example, a first read scans Options in order, stops at the first entry whose
			// OptionModel equals m_viewer3DOptionsModel.HighlightColor, casts it and stores it, so
			// a second read returns the stored object without scanning. If nothing matches, First
			// throws InvalidOperationException and the field stays null, so the next read scans
			// again.
			get => m_highlightColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.HighlightColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("TrueColorMode")]
		public BoolOptionViewModel TrueColorMode
		{
			// The cast assumes the matched entry is a BoolOptionViewModel; if the entry for
			// TrueColorMode is of another type, the getter throws InvalidCastException instead of
			// returning null.
			get => m_trueColorMode ??= (BoolOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.TrueColorMode));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("HighlightedEdgeColor")]
		public ColorOptionViewModel HighlightedEdgeColor
		{
			get => m_highlightedEdgeColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.HighlightedEdgeColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("SelectedEdgeColor")]
		public ColorOptionViewModel SelectedEdgeColor
		{
			get => m_selectedEdgeColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.SelectedEdgeColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("EdgeColor")]
		public ColorOptionViewModel EdgeColor
		{
			get => m_edgeColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.EdgeColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("GridLineColor")]
		public ColorOptionViewModel GridLineColor
		{
			get => m_gridLineColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.GridLineColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("MarkupLineColor")]
		public ColorOptionViewModel MarkupLineColor
		{
			get => m_markupLineColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.MarkupLineColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("MarkupArrowColor")]
		public ColorOptionViewModel MarkupArrowColor
		{
			get => m_markupArrowColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.MarkupArrowColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("SelectablePointColor")]
		public ColorOptionViewModel SelectablePointColor
		{
			get => m_selectablePointColor ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.SelectablePointColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("RulerBackgroundColor")]
		public ColorOptionViewModel RulerBackgroundColorViewModel
		{
			// The property name ends in ViewModel but the lookup key is the model's
			// RulerBackgroundColor member, so renaming one does not require renaming the other.
			get => m_rulerBackgroundColorViewModel ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.RulerBackgroundColor));
			set { }
		}

		[LocalizedCategory("Colors")]
		[LocalizedDisplayName("RulerTextColor")]
		public ColorOptionViewModel RulerTextColorViewModel
		{
			get => m_rulerTextColorViewModel ??= (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.RulerTextColor));
			set { }
		}

		[LocalizedCategory("Measurements")]
		[LocalizedDisplayName("DecimalPlaces")]
		public EnumOptionViewModel DecimalPlaces
		{
			// Enum-backed options are cast to EnumOptionViewModel, so the entry built for
			// DecimalPlaces must be of that type or the getter throws.
			get => m_decimalPlaces ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.DecimalPlaces));
			set { }
		}

		[LocalizedCategory("Measurements")]
		[LocalizedDisplayName("ScaleBarLocation")]
		public EnumOptionViewModel ScaleBarLocation
		{
			get => m_scaleBarLocation ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.ScaleBarLocation));
			set { }
		}

		[LocalizedCategory("Orientation")]
		[LocalizedDisplayName("AxisTriadLocation")]
		public EnumOptionViewModel AxisTriadLocation
		{
			get => m_axisTriadLocation ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.AxisTriadLocation));
			set { }
		}

		[LocalizedCategory("Orientation")]
		[LocalizedDisplayName("NavigationCubeLocation")]
		public EnumOptionViewModel NavigationCubeLocation
		{
			get => m_navigationCubeLocation ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.NavigationCubeLocation));
			set { }
		}

		[LocalizedCategory("LabelFontsAndColors")]
		[LocalizedDisplayName("LabelsTextFont")]
		public TextFontAndColorOptionViewModel LabelsTextFontAndColor
		{
			// The label font and colour are one combined option, matched against a single
			// LabelsTextFontAndColor member rather than separate font and colour entries.
			get => m_labelsTextFontAndColor ??= (TextFontAndColorOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.LabelsTextFontAndColor));
			set { }
		}

		[LocalizedCategory("SaveACT3D")]
		[LocalizedDisplayName("ExportBRepCompressionDisplayName")]
		public EnumOptionViewModel CompressBRep
		{
			// CompressBRep is the only SaveACT3D entry cast to EnumOptionViewModel; the other
			// three in that category are returned as plain OptionViewModel.
			get => m_compressBRep ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.CompressBRep));
			set { }
		}

		[LocalizedCategory("SaveACT3D")]
		[LocalizedDisplayName("ExportIncludeBRepDisplayName")]
		public OptionViewModel IncludeBRep
		{
			// No cast is applied here, so any OptionViewModel subtype whose OptionModel matches
			// IncludeBRep is accepted and returned as the base type.
			get => m_includeBRep ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.IncludeBRep));
			set { }
		}

		[LocalizedCategory("SaveACT3D")]
		[LocalizedDisplayName("ExportTessellationCompressionDisplayName")]
		public OptionViewModel CompressTessellation
		{
			get => m_compressTessellation ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.CompressTessellation));
			set { }
		}

		[LocalizedCategory("SaveACT3D")]
		[LocalizedDisplayName("ExportSavePreview3DDisplayName")]
		public OptionViewModel SavePreview3D
		{
			get => m_savePreview3D ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.SavePreview3D));
			set { }
		}

		[LocalizedCategory("Rendering")]
		[LocalizedDisplayName("CullingEnabled")]
		public OptionViewModel CullingEnabled
		{
			// Rendering options pair a plain toggle with an enum level, as in CullingEnabled here
			// and CullingLevel below; each is looked up on its own.
			get => m_cullingEnabled ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.CullingEnabled));
			set { }
		}

		[LocalizedCategory("Rendering")]
		[LocalizedDisplayName("ProfileEdgesAndFacesOnSectionCutEnabled")]
		public OptionViewModel ProfileEdgesAndFacesOnSectionCutEnabled
		{
			get => m_profileEdgesAndFacesOnSectionCutEnabled ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.ProfileEdgesAndFacesOnSectionCutEnabled));
			set { }
		}

		[LocalizedCategory("Rendering")]
		[LocalizedDisplayName("CullingLevel")]
		public EnumOptionViewModel CullingLevel
		{
			// The cached cast result is kept separately from the CullingEnabled toggle, so reading
			// one never fills the other's field.
			get => m_cullingLevel ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.CullingLevel));
			set { }
		}

		[LocalizedCategory("Rendering")]
		[LocalizedDisplayName("BackfaceCulling")]
		public OptionViewModel BackfaceCulling
		{
			get => m_backfaceCulling ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.BackfaceCulling));
			set { }
		}

		[LocalizedCategory("Rendering")]
		[LocalizedDisplayName("DepthPeelingEnabled")]
		public OptionViewModel DepthPeelingLayersEnabled
		{
			// DepthPeelingLayersEnabled and DepthPeelingLayers are distinct model members; the
			// toggle is returned untyped while the layer count is cast to EnumOptionViewModel.
			get => m_depthPeelingLayersEnabled ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.DepthPeelingLayersEnabled));
			set { }
		}

		[LocalizedCategory("Rendering")]
		[LocalizedDisplayName("DepthPeelingLayers")]
		public EnumOptionViewModel DepthPeelingLayers
		{
			get => m_depthPeelingLayers ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.DepthPeelingLayers));
			set { }
		}

		[LocalizedCategory("Rendering")]
		[LocalizedDisplayName("AntiAliasing")]
		public OptionViewModel AntiAliasing
		{
			get => m_antiAliasing ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.AntiAliasing));
			set { }
		}

		[LocalizedCategory("Measurements")]
		[LocalizedDisplayName("GridRulerUnit")]
		public EnumOptionViewModel GridRulerUnit
		{
			// Shares the Measurements category with DecimalPlaces and ScaleBarLocation declared
			// earlier; the category comes from the attribute value, not from where the property
			// sits in the class.
			get => m_gridRulerUnit ??= (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.GridRulerUnit));
			set { }
		}

		[LocalizedCategory("Graphics")]
		[LocalizedDisplayName("AutoZoomFitEnabled")]
		public OptionViewModel AutoZoomFitEnabled
		{
			// AutoZoomFitEnabled is the only property in the Graphics category.
			get => m_autoZoomFitEnabled ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.AutoZoomFitEnabled));
			set { }
		}

		[LocalizedCategory("Measurements")]
		[LocalizedDisplayName("ShowMeasurementInformationPanel")]
		public OptionViewModel ShowMeasurementInformationPanel
		{
			// The last three properties also use the Measurements category and follow the same
			// first-match lookup on Options.
			get => m_ShowMeasurementInformationPanel ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.ShowMeasurementInformationPanel));
			set { }
		}

		[LocalizedCategory("Measurements")]
		[LocalizedDisplayName("ShowNoteInformationPanel")]
		public OptionViewModel ShowNoteInformationPanel
		{
			get => m_ShowNoteInformationPanel ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.ShowNoteInformationPanel));
			set { }
		}

		[LocalizedCategory("Measurements")]
		[LocalizedDisplayName("IsLockToolEnabled")]
		public OptionViewModel IsLockToolEnabled
		{
			get => m_IsLockToolEnabled ??= Options.First(a => a.OptionModel.Equals(m_viewer3DOptionsModel.IsLockToolEnabled));
			set { }
		}

		/// <summary>
		/// Sends the options model itself rather than the cached view models, so the canvas reads
		/// whatever values that model holds at the moment of the call, whether or not any property
		/// here was ever read.
		/// </summary>
		public override void ApplySettings()
		{
			m_interactive3DCanvas.ApplySettings(m_viewer3DOptionsModel);
		}

		/// <summary>
		/// The base call dereferences viewer3DOptionsModel.ImportExportModel before either field is
		/// assigned, so a null options model throws NullReferenceException here. The last base
		/// argument is passed as null.
		/// </summary>
		public Properties3DContainerViewModel(IEventAggregator events, IWindowManager windowManager, Viewer3DOptionsModel viewer3DOptionsModel, Interactive3DCanvas interactive3DCanvas, IOptionPanelViewModel optionPanelViewModel)
			: base(events, windowManager, viewer3DOptionsModel.ImportExportModel, optionPanelViewModel, null)
		{
			// Fields are set only after the base constructor returns; a property getter run before
			// this point would dereference a null m_viewer3DOptionsModel inside its lookup.
			m_viewer3DOptionsModel = viewer3DOptionsModel;
			m_interactive3DCanvas = interactive3DCanvas;
		}
	}
}
