/*
 * Builds the fixed contents of a 3D viewer ribbon as a set of observable collections, one per
 * ribbon group, each holding RibbonElement instances. Each element is created with a compact
 * identifier string and a human-readable label. Composite elements such as galleries, split
 * buttons and drop-down buttons carry their own Items collection of sub-elements, and only the
 * composite itself goes into the group. All collections are created empty when their fields are
 * initialized and are filled once, in a single pass, by InitializeElements, which the constructor
 * calls. The order of the Add calls sets the order of elements inside each collection.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.IO.Options.Visualization;
using SpinFire.Scripting.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using System.Collections.ObjectModel;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
	/// <summary>
	/// Holds one collection per ribbon group. The collections exist as soon as field initializers
	/// run, but they stay empty until the constructor body calls InitializeElements.
	/// </summary>
	public class Ribbon3DViewModel
	{

		/// <summary>
		/// The field is readonly and initialized inline, so the reference never changes after
		/// construction. A binding taken once therefore keeps seeing later Add calls through the
		/// collection's change notifications.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> viewActions = new ObservableCollection<RibbonElement>();

		/// <summary>
		/// Getter-only, so callers cannot swap in another collection. They can still add, remove or
		/// clear items, because ObservableCollection itself is mutable.
		/// </summary>
		public ObservableCollection<RibbonElement> ViewActions
		{
			get { return viewActions; }
		}

		/// <summary>
		/// After initialization this holds five toggle buttons and nothing else.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> dynamicModes = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> DynamicModes
		{
			get { return dynamicModes; }
		}

		/// <summary>
		/// Filled with twelve plain buttons: the default, six axis-aligned directions, isometric,
		/// and four corner views.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> presetViews = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> PresetViews
		{
			get { return presetViews; }
		}

		/// <summary>
		/// Filled with five plain buttons, ending with the default layout entry.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> layoutGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> LayoutGroup
		{
			get { return layoutGroup; }
		}

		/// <summary>
		/// Holds a single gallery element. Its nine render choices live in that gallery's Items
		/// collection, not directly in this group, so this collection's Count is 1.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> renderModeGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> RenderModeGroup
		{
			get { return renderModeGroup; }
		}

		/// <summary>
		/// Holds exactly one toggle button, which switches the camera between perspective and
		/// parallel projection.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> projectionGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> ProjectionGroup
		{
			get { return projectionGroup; }
		}

		/// <summary>
		/// Holds one split button whose Items collection has two entries, color and gradient.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> backgroundGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> BackgroundGroup
		{
			get { return backgroundGroup; }
		}

		/// <summary>
		/// Filled with six toggle buttons covering viewport overlays and the animated-transitions
		/// switch.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> displayTogglesGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> DisplayTogglesGroup
		{
			get { return displayTogglesGroup; }
		}

		/// <summary>
		/// Gets four top-level entries in this order: a toggle, a button, a split button with four
		/// section types, and a second button. The nested section types are counted only in the
		/// split button's Items.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> sectionGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> SectionGroup
		{
			get { return sectionGroup; }
		}

		/// <summary>
		/// Filled with six plain buttons, one per way of placing a section plane.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> sectionPlaceByGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> SectionPlaceByGroup
		{
			get { return sectionPlaceByGroup; }
		}

		/// <summary>
		/// Filled with three plain buttons, one per coordinate-plane pair.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> sectionAlignGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> SectionAlignGroup
		{
			get { return sectionAlignGroup; }
		}

		/// <summary>
		/// Holds one drop-down button whose Items list fifteen linear measurement entries.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> linearMeasurementsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> LinearMeasurementsGroup
		{
			get { return linearMeasurementsGroup; }
		}

		/// <summary>
		/// Holds one drop-down button with nine angular measurement entries.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> angularMeasurementsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> AngularMeasurementsGroup
		{
			get { return angularMeasurementsGroup; }
		}

		/// <summary>
		/// Holds one drop-down button with three radial measurement entries.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> radialMeasurementsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> RadialMeasurementsGroup
		{
			get { return radialMeasurementsGroup; }
		}

		/// <summary>
		/// Holds one drop-down button with nine advanced measurement entries.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> advancedMeasurementsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> AdvancedMeasurementsGroup
		{
			get { return advancedMeasurementsGroup; }
		}

		/// <summary>
		/// Holds one drop-down button with two smart dimension entries.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> smartMeasurementsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> SmartMeasurementsGroup
		{
			get { return smartMeasurementsGroup; }
		}

		/// <summary>
		/// Holds one drop-down button with six note-creation entries.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> notesGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> NotesGroup
		{
			get { return notesGroup; }
		}

		/// <summary>
		/// Filled with four toggle buttons that switch the visibility of browser item kinds.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> browserVisibilityGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> BrowserVisibilityGroup
		{
			get { return browserVisibilityGroup; }
		}

		/// <summary>
		/// Holds one combo box. InitializeElements adds no choices to it, so its choices have to be
		/// supplied elsewhere.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> materialsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> MaterialsGroup
		{
			get { return materialsGroup; }
		}

		/// <summary>
		/// Filled with three combo boxes, for length, angular and weight units, each created
		/// without choices.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> unitsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> UnitsGroup
		{
			get { return unitsGroup; }
		}

		/// <summary>
		/// Holds one combo box created without choices.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> angleProjectionGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> AngleProjectionGroup
		{
			get { return angleProjectionGroup; }
		}

		/// <summary>
		/// Gets nine top-level entries: eight plain buttons followed by a scripts split button with
		/// four sub-items.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> toolsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> ToolsGroup
		{
			get { return toolsGroup; }
		}

		/// <summary>
		/// Gets eight entries that mix element types. Explorer and ResourceMonitor are toggle
		/// buttons, and the other six are plain buttons.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> visibilityGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> VisibilityGroup
		{
			get { return visibilityGroup; }
		}

		/// <summary>
		/// Filled in two separate places in InitializeElements. It first gets the color split
		/// button and the transparency button, and after ResetGroup is filled it gets two
		/// section-profile entries, for four top-level entries in all.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> colorTransparencyGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> ColorTransparencyGroup
		{
			get { return colorTransparencyGroup; }
		}

		/// <summary>
		/// Holds one drop-down button whose three sub-items are toggle buttons, not plain buttons.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> displayExtrasGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> DisplayExtrasGroup
		{
			get { return displayExtrasGroup; }
		}

		/// <summary>
		/// Holds one split button with five reset targets, starting with the reset-all entry.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> resetGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> ResetGroup
		{
			get { return resetGroup; }
		}

		/// <summary>
		/// Filled with thirteen plain buttons for assembly-level operations.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> assemblyOperationsGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> AssemblyOperationsGroup
		{
			get { return assemblyOperationsGroup; }
		}

		/// <summary>
		/// Holds one split button with six calculation entries.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> calculationGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> CalculationGroup
		{
			get { return calculationGroup; }
		}

		/// <summary>
		/// Filled with three plain buttons for deleting, renaming and opening properties of an
		/// item.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> itemManagementGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> ItemManagementGroup
		{
			get { return itemManagementGroup; }
		}

		/// <summary>
		/// Filled with five plain buttons: model comparison and four analysis modes.
		/// </summary>
		private readonly ObservableCollection<RibbonElement> analysisGroup = new ObservableCollection<RibbonElement>();

		public ObservableCollection<RibbonElement> AnalysisGroup
		{
			get { return analysisGroup; }
		}

		/// <summary>
		/// Appends elements to every group collection without clearing them first. A second call
		/// would duplicate every entry, and in the code shown it is called only once, from the
		/// constructor. Each constructor call passes the identifier first and the display label
		/// second.
		/// </summary>
		private void InitializeElements()
		{
			// The first eight ViewActions entries are plain buttons. MagnifyingGlass, added last,
			// is the only toggle in this group.
			ViewActions.Add(new RibbonElementButton("ZoomFit", "Zoom Fit"));
			ViewActions.Add(new RibbonElementButton("ZoomWindow", "Zoom Window"));
			ViewActions.Add(new RibbonElementButton("FocusOnPart", "Focus On Part"));
			ViewActions.Add(new RibbonElementButton("FocusOnPoint", "Focus On Point"));
			ViewActions.Add(new RibbonElementButton("FocusOnSurfaceNormal", "Surface Normal"));
			ViewActions.Add(new RibbonElementButton("FocusOnPMIAnnotation", "Focus On PMI"));
			ViewActions.Add(new RibbonElementButton("FocusOnAnnotationPlane", "Annotation Plane"));
			ViewActions.Add(new RibbonElementButton("CyclePresetCameras", "Cycle Preset Cameras"));
			ViewActions.Add(new RibbonElementToggleButton("MagnifyingGlass", "Magnifying Glass"));

			// Every dynamic mode is a toggle button rather than a plain button, so each one
			// carries an on/off state.
			DynamicModes.Add(new RibbonElementToggleButton("RotateMode", "Rotate"));
			DynamicModes.Add(new RibbonElementToggleButton("PanMode", "Pan"));
			DynamicModes.Add(new RibbonElementToggleButton("ZoomMode", "Zoom"));
			DynamicModes.Add(new RibbonElementToggleButton("MoveSectionMode", "Move Section"));
			DynamicModes.Add(new RibbonElementToggleButton("SelectionModeSurface", "Surface Selection"));

			// Preset order: Default, then Front, Back, Left, Right, Top, Bottom, then Isometric,
			// then the four corner views.
			PresetViews.Add(new RibbonElementButton("PresetDefault", "Default"));
			PresetViews.Add(new RibbonElementButton("PresetFront", "Front"));
			PresetViews.Add(new RibbonElementButton("PresetBack", "Back"));
			PresetViews.Add(new RibbonElementButton("PresetLeft", "Left"));
			PresetViews.Add(new RibbonElementButton("PresetRight", "Right"));
			PresetViews.Add(new RibbonElementButton("PresetTop", "Top"));
			PresetViews.Add(new RibbonElementButton("PresetBottom", "Bottom"));
			PresetViews.Add(new RibbonElementButton("PresetIso", "Isometric"));
			PresetViews.Add(new RibbonElementButton("PresetTopRight", "Top Right"));
			PresetViews.Add(new RibbonElementButton("PresetBottomRight", "Bottom Right"));
			PresetViews.Add(new RibbonElementButton("PresetBottomLeft", "Bottom Left"));
			PresetViews.Add(new RibbonElementButton("PresetTopLeft", "Top Left"));

			LayoutGroup.Add(new RibbonElementButton("LayoutFour", "Four Viewports"));
			LayoutGroup.Add(new RibbonElementButton("LayoutVertical", "Vertical Viewports"));
			LayoutGroup.Add(new RibbonElementButton("LayoutHorizontal", "Horizontal Viewports"));
			LayoutGroup.Add(new RibbonElementButton("LayoutMixed", "Mixed Viewports"));
			LayoutGroup.Add(new RibbonElementButton("LayoutDefault", "Default Layout"));

			// The gallery is filled before it is added, but the group stores the same object
			// reference. Items added to it later would still appear under RenderModeGroup.
			var renderMode = new RibbonElementGallery("RenderMode", "Render Mode");
			renderMode.Items.Add(new RibbonElementButton("Render_Wireframe", "Wireframe"));
			renderMode.Items.Add(new RibbonElementButton("Render_HiddenLines", "Hidden Lines"));
			renderMode.Items.Add(new RibbonElementButton("Render_TriangleMesh", "Triangle Mesh"));
			renderMode.Items.Add(new RibbonElementButton("Render_FlatShaded", "Flat Shaded"));
			renderMode.Items.Add(new RibbonElementButton("Render_SmoothShaded", "Smooth Shaded"));
			renderMode.Items.Add(new RibbonElementButton("Render_SmoothWithEdges", "Smooth With Edges"));
			renderMode.Items.Add(new RibbonElementButton("Render_Reflective", "Reflective"));
			renderMode.Items.Add(new RibbonElementButton("Render_Metallic", "Metallic"));
			renderMode.Items.Add(new RibbonElementButton("Render_SurfaceAnalysis", "Surface Analysis"));
			RenderModeGroup.Add(renderMode);

			// This single toggle carries both projection modes, as its label shows, instead of two
			// separate buttons.
			ProjectionGroup.Add(new RibbonElementToggleButton("CameraProjection", "Perspective/Parallel"));

			// Split button built the same way as the gallery: sub-items go into background.Items,
			// and only the parent enters BackgroundGroup.
			var background = new RibbonElementSplitButton("Background", "Background");
			background.Items.Add(new RibbonElementButton("Background_Color", "Color"));
			background.Items.Add(new RibbonElementButton("Background_Gradient", "Gradient"));
			BackgroundGroup.Add(background);

			DisplayTogglesGroup.Add(new RibbonElementToggleButton("DisplayGrid", "Grid"));
			DisplayTogglesGroup.Add(new RibbonElementToggleButton("DisplayAxisTriad", "Axis Triad"));
			DisplayTogglesGroup.Add(new RibbonElementToggleButton("DisplayNavigationCube", "Navigation Cube"));
			DisplayTogglesGroup.Add(new RibbonElementToggleButton("DisplayScaleBar", "Scale Bar"));
			DisplayTogglesGroup.Add(new RibbonElementToggleButton("DisplayRulers", "Rulers"));
			DisplayTogglesGroup.Add(new RibbonElementToggleButton("AnimatedTransitions", "Animated Transitions"));

			// Section controls are added in order: enable toggle, flip button, section-type split
			// button, then define button.
			SectionGroup.Add(new RibbonElementToggleButton("SectionEnabled", "Enable Section"));
			SectionGroup.Add(new RibbonElementButton("FlipSection", "Flip Section"));
			// The four section types go into the split button's Items, so SectionGroup.Count stays
			// at four top-level elements.
			var sectionType = new RibbonElementSplitButton("SectionType", "Section Type");
			sectionType.Items.Add(new RibbonElementButton("Section_SinglePlane", "Single Plane"));
			sectionType.Items.Add(new RibbonElementButton("Section_TwoPlanes", "Two Planes"));
			sectionType.Items.Add(new RibbonElementButton("Section_ThreePlanes", "Three Planes"));
			sectionType.Items.Add(new RibbonElementButton("Section_Offset", "Offset Section"));
			SectionGroup.Add(sectionType);
			SectionGroup.Add(new RibbonElementButton("Section_Define", "Define Section"));

			// Every place-by option is a separate top-level button, not a sub-item of a split
			// button.
			SectionPlaceByGroup.Add(new RibbonElementButton("Section_PlaceBy_Offset", "Offset"));
			SectionPlaceByGroup.Add(new RibbonElementButton("Section_PlaceBy_TwoPoints", "Two Points"));
			SectionPlaceByGroup.Add(new RibbonElementButton("Section_PlaceBy_ThreePoints", "Three Points"));
			SectionPlaceByGroup.Add(new RibbonElementButton("Section_PlaceBy_TwoScreenPoints", "Two Screen Points"));
			SectionPlaceByGroup.Add(new RibbonElementButton("Section_PlaceBy_Edge", "Edge"));
			SectionPlaceByGroup.Add(new RibbonElementButton("Section_PlaceBy_Surface", "Surface"));

			// Three alignment buttons, one for each coordinate-plane pair: XY, YZ and ZX.
			SectionAlignGroup.Add(new RibbonElementButton("Section_Align_XY", "Align XY"));
			SectionAlignGroup.Add(new RibbonElementButton("Section_Align_YZ", "Align YZ"));
			SectionAlignGroup.Add(new RibbonElementButton("Section_Align_ZX", "Align ZX"));

			// All five measurement drop-downs are created together here. Each is then filled and
			// added to its own group in the blocks below.
			var measureLinear = new RibbonElementDropDownButton("Measurements_Linear", "Linear");
			var measureAngular = new RibbonElementDropDownButton("Measurements_Angular", "Angular");
			var measureRadial = new RibbonElementDropDownButton("Measurements_Radial", "Radial");
			var measureAdvanced = new RibbonElementDropDownButton("Measurements_Advanced", "Advanced");
			var measureSmart = new RibbonElementDropDownButton("Measurements_Smart", "Smart");

			// The fifteen linear entries start with four coordinate readouts, then move on to
			// lengths, thickness, pairwise distances, and the sum of connected edges.
			measureLinear.Items.Add(new RibbonElementButton("Linear_VertexCoordinates", "Vertex Coordinates"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_ArcCenterCoordinates", "Arc Center Coordinates"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_SurfacePointCoordinates", "Surface Point Coordinates"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_TwoEdgeIntersectionPointCoordinates", "Two-Edge Intersection Point Coordinates"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_EdgeLength", "Edge Length"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_Thickness", "Thickness"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_VertexToVertex", "Vertex To Vertex"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_VertexToEdge", "Vertex To Edge"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_ArcCenterToEdge", "Arc Center To Edge"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_ArcCenterToArcCenter", "Arc Center To Arc Center"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_ArcCenterToSurfacePoint", "Arc Center To Surface Point"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_SurfacePointToSurfacePoint", "Surface Point To Surface Point"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_SurfacePointToEdge", "Surface Point To Edge"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_DistanceBetweenTwoSurfaces", "Distance Between Two Surfaces"));
			measureLinear.Items.Add(new RibbonElementButton("Linear_SumOfConnectedEdges", "Sum Of Connected Edges"));
			LinearMeasurementsGroup.Add(measureLinear);

			// Nine angular entries. The last two are draft-angle measurements.
			measureAngular.Items.Add(new RibbonElementButton("Angular_ThreeVerticesAngle", "Three Vertices Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_TwoEdgeAngle", "Two Edge Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_TwoSurfacesAngle", "Two Surfaces Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_SurfacePointToVertexAngle", "Surface Point To Vertex Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_SurfacePointToEdgeAngle", "Surface Point To Edge Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_SurfacePointToSurfacePointAngle", "Surface Point To Surface Point Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_SurfacePointToCircleTangentAngle", "Surface Point To Circle Tangent Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_TwoVerticesDraftAngle", "Two Vertices Draft Angle"));
			measureAngular.Items.Add(new RibbonElementButton("Angular_SurfaceDraftAngle", "Surface Draft Angle"));
			AngularMeasurementsGroup.Add(measureAngular);

			// Three radial entries: diameter, radius, and a circle defined by three vertices.
			measureRadial.Items.Add(new RibbonElementButton("Radial_ArcDiameter", "Arc Diameter"));
			measureRadial.Items.Add(new RibbonElementButton("Radial_ArcRadius", "Arc Radius"));
			measureRadial.Items.Add(new RibbonElementButton("Radial_CircleByThreeVertices", "Circle By Three Vertices"));
			RadialMeasurementsGroup.Add(measureRadial);

			// Nine advanced entries: tube length, four minimum-distance or minimum-thickness
			// variants, then three boundary-based results.
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_TubeLength", "Tube Length"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_MinimumDistance", "Minimum Distance"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_MinimumThickness", "Minimum Thickness"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_MinimumDistanceBetweenEdges", "Min Distance Between Edges"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_MinimumDistanceBetweenTwoSurfaces", "Min Distance Between Two Surfaces"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_MinimumDistanceArcCenterToSurface", "Min Distance Arc Center To Surface"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_BoundaryCenterByEdges", "Boundary Center By Edges"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_BoundaryAreaByEdges", "Boundary Area By Edges"));
			measureAdvanced.Items.Add(new RibbonElementButton("Advanced_BoundaryVolumeBySurfaces", "Boundary Volume By Surfaces"));
			AdvancedMeasurementsGroup.Add(measureAdvanced);

			// Two smart dimension entries, one for edges and one for surfaces.
			measureSmart.Items.Add(new RibbonElementButton("Smart_SmartEdgeDimension", "Smart Edge Dimension"));
			measureSmart.Items.Add(new RibbonElementButton("Smart_SmartSurfaceDimension", "Smart Surface Dimension"));
			SmartMeasurementsGroup.Add(measureSmart);

			// Six note types go into one drop-down, which becomes the only element of NotesGroup.
			var notes = new RibbonElementDropDownButton("Notes", "Notes");
			notes.Items.Add(new RibbonElementButton("Notes_Vertex3DNote", "Vertex 3D Note"));
			notes.Items.Add(new RibbonElementButton("Notes_Edge3DNote", "Edge 3D Note"));
			notes.Items.Add(new RibbonElementButton("Notes_Note3D", "Note 3D"));
			notes.Items.Add(new RibbonElementButton("Notes_Note2D", "Note 2D"));
			notes.Items.Add(new RibbonElementButton("Notes_Surface3DNote", "Surface 3D Note"));
			notes.Items.Add(new RibbonElementButton("Notes_AutoNote", "Auto Note"));
			NotesGroup.Add(notes);

			// These toggles sit in BrowserVisibilityGroup. They are separate from the
			// model-visibility buttons in VisibilityGroup.
			BrowserVisibilityGroup.Add(new RibbonElementToggleButton("ShowCoordinateSystems", "Coordinate Systems"));
			BrowserVisibilityGroup.Add(new RibbonElementToggleButton("ShowDimensions", "Dimensions"));
			BrowserVisibilityGroup.Add(new RibbonElementToggleButton("ShowNotes", "Notes"));
			BrowserVisibilityGroup.Add(new RibbonElementToggleButton("ShowPMIAnnotations", "PMI Annotations"));

			// Combo box added with an empty choice list.
			var materials = new RibbonElementComboBox("Materials", "Materials");
			MaterialsGroup.Add(materials);

			// Three combo boxes are added directly as separate top-level elements, none with
			// choices.
			UnitsGroup.Add(new RibbonElementComboBox("LengthUnits", "Length Units"));
			UnitsGroup.Add(new RibbonElementComboBox("AngularUnits", "Angular Units"));
			UnitsGroup.Add(new RibbonElementComboBox("WeightUnits", "Weight Units"));

			// Combo box added with an empty choice list, like the materials and units boxes.
			var angleProjection = new RibbonElementComboBox("AngleProjection", "Angle Projection");
			AngleProjectionGroup.Add(angleProjection);

			// Eight plain tool buttons come first, so the scripts split button added below ends up
			// ninth in ToolsGroup.
			ToolsGroup.Add(new RibbonElementButton("RenderingEffects", "Rendering Effects"));
			ToolsGroup.Add(new RibbonElementButton("ViewerSettings", "Viewer Settings"));
			ToolsGroup.Add(new RibbonElementButton("PartPropertiesCharts", "Part Properties Charts"));
			ToolsGroup.Add(new RibbonElementButton("PropertiesDialog", "Item Properties"));
			ToolsGroup.Add(new RibbonElementButton("ExplodedAssembly", "Exploded Assembly"));
			ToolsGroup.Add(new RibbonElementButton("AdvancedSelection", "Advanced Selection"));
			ToolsGroup.Add(new RibbonElementButton("AddCoordinateSystem", "Add Coordinate System"));
			ToolsGroup.Add(new RibbonElementButton("PrintView", "Print View"));

			// Scripts split button with four sub-items. Running the default script comes first.
			var scripts = new RibbonElementSplitButton("Scripts", "Scripts");
			scripts.Items.Add(new RibbonElementButton("Scripts_RunDefault", "Run Default Script"));
			scripts.Items.Add(new RibbonElementButton("Scripts_New", "New Script"));
			scripts.Items.Add(new RibbonElementButton("Scripts_Add", "Add Script"));
			scripts.Items.Add(new RibbonElementButton("Scripts_Documentation", "Documentation"));
			ToolsGroup.Add(scripts);

			// Explorer and ResourceMonitor are toggles. OnlyGraphics and the Visibility_ entries
			// are plain buttons.
			VisibilityGroup.Add(new RibbonElementToggleButton("Explorer", "Explorer"));
			VisibilityGroup.Add(new RibbonElementButton("OnlyGraphics", "Only Graphics"));
			VisibilityGroup.Add(new RibbonElementToggleButton("ResourceMonitor", "Resource Monitor"));
			VisibilityGroup.Add(new RibbonElementButton("Visibility_HideShow", "Hide/Show Selected"));
			VisibilityGroup.Add(new RibbonElementButton("Visibility_Invert", "Invert Visibility"));
			VisibilityGroup.Add(new RibbonElementButton("Visibility_ShowOnly", "Show Only Selected"));
			VisibilityGroup.Add(new RibbonElementButton("Visibility_CollapseExpand", "Collapse/Expand"));
			VisibilityGroup.Add(new RibbonElementButton("Visibility_CollapseAll", "Collapse All"));
			// Color split button with three sub-items choosing which side of a face is colored. It
			// becomes the first element of ColorTransparencyGroup.
			var color = new RibbonElementSplitButton("Color", "Color");
			color.Items.Add(new RibbonElementButton("Color_FrontAndBack", "Front and Back"));
			color.Items.Add(new RibbonElementButton("Color_Front", "Front"));
			color.Items.Add(new RibbonElementButton("Color_Back", "Back"));
			ColorTransparencyGroup.Add(color);
			// Transparency is a plain top-level button next to the color split button, not one of
			// its sub-items.
			ColorTransparencyGroup.Add(new RibbonElementButton("Transparency", "Transparency"));

			// The drop-down's identifier is DisplayExtras but its label is just "Display". Its
			// three sub-items are toggle buttons.
			var displayExtras = new RibbonElementDropDownButton("DisplayExtras", "Display");
			displayExtras.Items.Add(new RibbonElementToggleButton("Display_Points", "Points"));
			displayExtras.Items.Add(new RibbonElementToggleButton("Display_Wireframe", "Wireframe"));
			displayExtras.Items.Add(new RibbonElementToggleButton("Display_SurfacesAndSolids", "Surfaces and Solids"));
			DisplayExtrasGroup.Add(displayExtras);


			// Reset split button. Its first sub-item resets everything, and the other four each
			// reset one property.
			var resetToDefault = new RibbonElementSplitButton("ResetToDefault", "Reset To Default");
			resetToDefault.Items.Add(new RibbonElementButton("Reset_All", "All"));
			resetToDefault.Items.Add(new RibbonElementButton("Reset_Color", "Color"));
			resetToDefault.Items.Add(new RibbonElementButton("Reset_Transparency", "Transparency"));
			resetToDefault.Items.Add(new RibbonElementButton("Reset_RenderMode", "Render Mode"));
			resetToDefault.Items.Add(new RibbonElementButton("Reset_Transform", "Transform"));
			ResetGroup.Add(resetToDefault);

			// Appended to ColorTransparencyGroup after ResetGroup is filled, so it lands after
			// Transparency. Despite the Section_ prefix, this toggle and the drop-down below
			// belong to ColorTransparencyGroup, not to SectionGroup.
			ColorTransparencyGroup.Add(new RibbonElementToggleButton("Section_ShowCutMaterial", "Show Cut Material"));
			// This drop-down's two sub-items, faces and edges, are toggle buttons. Final
			// ColorTransparencyGroup order is Color, Transparency, Show Cut Material, Profile
			// Colors.
			var sectionProfileColors = new RibbonElementDropDownButton("Section_ProfileColors", "Profile Colors");
			sectionProfileColors.Items.Add(new RibbonElementToggleButton("Section_ProfileFaces", "Faces"));
			sectionProfileColors.Items.Add(new RibbonElementToggleButton("Section_ProfileEdges", "Edges"));
			ColorTransparencyGroup.Add(sectionProfileColors);

			// Thirteen assembly buttons. The subassembly import, unload and reload actions each
			// come as a single and a plural variant.
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_Align", "Align"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_Transform", "Transform"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_ReTessellate", "ReTessellate"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_LoadSurfaces", "Load Surfaces"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_AddNewPart", "Add New Part"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_AddNewModel", "Add New Model"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_ImportSubassembly", "Import Subassembly"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_ImportSubassemblies", "Import Subassemblies"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_UnloadSubassembly", "Unload Subassembly"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_UnloadSubassemblies", "Unload Subassemblies"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_ReloadSubassembly", "Reload Subassembly"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_ReloadSubassemblies", "Reload Subassemblies"));
			AssemblyOperationsGroup.Add(new RibbonElementButton("Assembly_LoadMissingPart", "Load Missing Part"));

			// Calculate split button with six sub-items: volume, area, center of mass, weight, and
			// two bounding-box variants.
			var calculate = new RibbonElementSplitButton("Calculate", "Calculate");
			calculate.Items.Add(new RibbonElementButton("Calculate_Volume", "Volume"));
			calculate.Items.Add(new RibbonElementButton("Calculate_SurfaceArea", "Surface Area"));
			calculate.Items.Add(new RibbonElementButton("Calculate_CenterOfMass", "Center Of Mass"));
			calculate.Items.Add(new RibbonElementButton("Calculate_Weight", "Weight"));
			calculate.Items.Add(new RibbonElementButton("Calculate_MinimumBoundingBox", "Minimum Bounding Box"));
			calculate.Items.Add(new RibbonElementButton("Calculate_AxisAlignedBoundingBox", "Axis-Aligned Bounding Box"));
			CalculationGroup.Add(calculate);

			// Three plain buttons. Item_Properties is a separate element from the PropertiesDialog
			// button in ToolsGroup.
			ItemManagementGroup.Add(new RibbonElementButton("Item_Delete", "Delete"));
			ItemManagementGroup.Add(new RibbonElementButton("Item_Rename", "Rename"));
			ItemManagementGroup.Add(new RibbonElementButton("Item_Properties", "Properties"));

			// ModelCompare has no Analysis_ prefix but is still added first to AnalysisGroup,
			// ahead of the four Analysis_ entries.
			AnalysisGroup.Add(new RibbonElementButton("ModelCompare", "Model Compare"));
			AnalysisGroup.Add(new RibbonElementButton("Analysis_DraftAngle", "Draft Angle Analysis"));
			AnalysisGroup.Add(new RibbonElementButton("Analysis_WallThickness", "Wall Thickness Analysis"));
			AnalysisGroup.Add(new RibbonElementButton("Analysis_Curvature", "Curvature Analysis"));
			AnalysisGroup.Add(new RibbonElementButton("Analysis_RuleBasedColoring", "Rule-Based Coloring"));
		}

		/// <summary>
		/// The body's only statement is the InitializeElements call, so every group collection is
		/// fully populated by the time construction returns.
		/// </summary>
		public Ribbon3DViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Visualization3DOptions visualization3DOptions, Document3DBrowserViewModel document3DBrowserViewModel, IScriptContextManager scriptManager)
		{
			InitializeElements();
		}
	}
}
