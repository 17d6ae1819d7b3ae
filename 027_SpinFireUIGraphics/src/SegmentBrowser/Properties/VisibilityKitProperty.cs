/*
 * Presents a visibility kit's switches in a property grid. For each of the 22 settings the
 * constructor asks the kit whether it is set, caches the boolean and adds a State row under a
 * category named after the setting. OnPropertyGet, hooked to GetValue, maps the requested row's
 * category back to the cached field. Every row is named State, so the category alone identifies
 * the setting. Each category string in the constructor must therefore match its case label
 * exactly.
 */
using System.ComponentModel;
using HPS;
using ExpandableObjectConverter=System.ComponentModel.ExpandableObjectConverter;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
	public class VisibilityKitProperty : DynamicProperty
	{
		/// <summary>
		/// One cached flag per setting, filled by the matching Show call and read only by
		/// OnPropertyGet.
		/// </summary>
		private bool _cuttingSections;
		private bool _cutEdges;
		private bool _cutFaces;
		private bool _windows;
		private bool _text;
		private bool _lines;
		private bool _edgeLights;
		private bool _markerLights;
		private bool _faceLights;
		private bool _genericEdges;
		private bool _interiorSilhouetteEdges;
		private bool _adjacentEdges;
		private bool _hardEdges;
		private bool _meshQuadEdges;
		private bool _nonCulledEdges;
		private bool _perimeterEdges;
		private bool _faces;
		private bool _vertices;
		private bool _markers;
		private bool _shadowCasting;
		private bool _shadowReceiving;
		private bool _shadowEmitting;

		public VisibilityKitProperty(VisibilityKit kit)
		{
			// GetValue is the event through which grid rows request their values; the handler
			// answers from the cached fields.
			GetValue += OnPropertyGet;

			// A false return means the kit leaves the setting unset. The row is omitted, though
			// the field still receives the out value.
			if (kit.ShowCuttingSections(out _cuttingSections))
			{
				Properties.Add(new PropertySpec("State", typeof (bool), "CuttingSections"));
			}
			if (kit.ShowCutEdges(out _cutEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "CutEdges"));
			}
			if (kit.ShowCutFaces(out _cutFaces))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "CutFaces"));
			}
			if (kit.ShowWindows(out _windows))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "Windows"));
			}
			if (kit.ShowText(out _text))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "Text"));
			}
			if (kit.ShowLines(out _lines))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "Lines"));
			}
			if (kit.ShowEdgeLights(out _edgeLights))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "EdgeLights"));
			}
			if (kit.ShowMarkerLights(out _markerLights))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "MarkerLights"));
			}
			if (kit.ShowFaceLights(out _faceLights))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "FaceLights"));
			}
			// The edge settings below each get their own category, so each can appear or be
			// omitted independently.
			if (kit.ShowGenericEdges(out _genericEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "GenericEdges"));
			}
			if (kit.ShowInteriorSilhouetteEdges(out _interiorSilhouetteEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "InteriorSilhouetteEdges"));;
			}
			if (kit.ShowAdjacentEdges(out _adjacentEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "AdjacentEdges"));
			}
			if (kit.ShowHardEdges(out _hardEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "HardEdges"));
			}
			if (kit.ShowMeshQuadEdges(out _meshQuadEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "MeshQuadEdges"));
			}
			if (kit.ShowNonCulledEdges(out _nonCulledEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "NonCulledEdges"));
			}
			if (kit.ShowPerimeterEdges(out _perimeterEdges))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "PerimeterEdges"));
			}
			if (kit.ShowFaces(out _faces))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "Faces"));
			}
			if (kit.ShowVertices(out _vertices))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "Vertices"));
			}
			if (kit.ShowMarkers(out _markers))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "Markers"));
			}
			// The three shadow settings follow the same pattern: one row each, added only when set
			// in the kit.
			if (kit.ShowShadowCasting(out _shadowCasting))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "ShadowCasting"));
			}
			if (kit.ShowShadowReceiving(out _shadowReceiving))
			{
				Properties.Add(new PropertySpec("State", typeof(bool), "ShadowReceiving"));
			}
			if (kit.ShowShadowEmitting(out _shadowEmitting))
			{
				Properties.Add(new PropertySpec("State", typeof (bool), "ShadowEmitting"));
			}	
		}

		/// <summary>
		/// The lookup uses the category only; a category with no case leaves e.Value unchanged.
		/// </summary>
		void OnPropertyGet(object o, PropertySpecEventArgs e)
		{
			switch (e.Property.Category)
			{
				case "CuttingSections":
					e.Value = _cuttingSections;
					break;
				case "CutEdges":
					e.Value = _cutEdges;
					break;
				case "CutFaces":
					e.Value = _cutFaces;
					break;
				case "Windows":
					e.Value = _windows;
					break;
				case "Text":
					e.Value = _text;
					break;
				case "Lines":
					e.Value = _lines;
					break;
				case "EdgeLights":
					e.Value = _edgeLights;
					break;
				case "MarkerLights":
					e.Value = _markerLights;
					break;
				case "FaceLights":
					e.Value = _faceLights;
					break;
				case "GenericEdges":
					e.Value = _genericEdges;
					break;
				case "InteriorSilhouetteEdges":
					e.Value = _interiorSilhouetteEdges;
					break;
				case "AdjacentEdges":
					e.Value = _adjacentEdges;
					break;
				case "HardEdges":
					e.Value = _hardEdges;
					break;
				case "MeshQuadEdges":
					e.Value = _meshQuadEdges;
					break;
				case "NonCulledEdges":
					e.Value = _nonCulledEdges;
					break;
				case "PerimeterEdges":
					e.Value = _perimeterEdges;
					break;
				case "Faces":
					e.Value = _faces;
					break;
				case "Vertices":
					e.Value = _vertices;
					break;
				case "Markers":
					e.Value = _markers;
					break;
				case "ShadowCasting":
					e.Value = _shadowCasting;
					break;
				case "ShadowReceiving":
					e.Value = _shadowReceiving;
					break;
				case "ShadowEmitting":
					e.Value = _shadowEmitting;
					break;
			}
		}
	}
}
