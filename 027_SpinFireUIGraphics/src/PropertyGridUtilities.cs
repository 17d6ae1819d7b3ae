/*
 * Adapts HOOPS (HPS) scene data, such as segments, shells, polygons, colors and selection
 * settings, into objects that a property grid can display. Small classes marked with
 * ExpandableObjectConverter expose read-only getters over a stored HPS value. DynamicProperty
 * subclasses instead build their row list when they are constructed. Each subclass constructor
 * attaches its own GetValue handler, copies every value the kit reports as set into a field, and
 * adds one PropertySpec for each such value. Settings the kit does not report get no row. When the
 * grid reads a row, PropertySpecDescriptor wraps the spec in args with a null Value and calls
 * OnGetValue on the owning DynamicProperty; the handler then fills Value from the cached field.
 * The values are snapshots taken at construction, not live reads.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using HPS;
using Type = System.Type;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics
{
	namespace SegmentBrowser
	{
		namespace Properties
		{
			/// <summary>
			/// The expandable converter lets the grid show A, B, C and D as child rows under a node
			/// labelled by ToString. All four are read-only coefficients read from the stored
			/// HPS.Plane.
			/// </summary>
			[TypeConverter(typeof(ExpandableObjectConverter))]
			public class PlaneProperty
			{
				[ReadOnly(true)]
				public float A
				{
					get
					{
						return plane.a;
					}
				}

				[ReadOnly(true)]
				public float B
				{
					get
					{
						return plane.b;
					}
				}

				[ReadOnly(true)]
				public float C
				{
					get
					{
						return plane.c;
					}
				}

				[ReadOnly(true)]
				public float D
				{
					get
					{
						return plane.d;
					}
				}

				public override string ToString()
				{
					return "Plane";
				}

				public PlaneProperty(HPS.Plane plane)
				{
					this.plane = plane;
				}

				private HPS.Plane plane;
			}

			/// <summary>
			/// Same pattern as PlaneProperty, for a single point. SimpleCuboidProperty and
			/// SimpleSphereProperty nest it for corners and centers.
			/// </summary>
			[TypeConverter(typeof(ExpandableObjectConverter))]
			public class PointProperty
			{
				[ReadOnly(true)]
				public float X
				{
					get
					{
						return point.x;
					}
				}

				[ReadOnly(true)]
				public float Y
				{
					get
					{
						return point.y;
					}
				}

				[ReadOnly(true)]
				public float Z
				{
					get
					{
						return point.z;
					}
				}

				public override string ToString()
				{
					return "Point";
				}

				public PointProperty(HPS.Point point)
				{
					this.point = point;
				}

				private HPS.Point point;
			}

			/// <summary>
			/// Shows a polygon's priority, point count and user data. Each row is added only if the
			/// kit reports that value.
			/// </summary>
			public class PolygonKitProperty : DynamicProperty
			{
				/// <summary>
				/// Dispatches on Category because that is the string each spec below is registered
				/// under. A category with no case leaves Value as the caller set it, which is null
				/// on reads from PropertySpecDescriptor.
				/// </summary>
				private void PolygonKitProperty_GetValue(object sender, PropertySpecEventArgs e)
				{
					switch (e.Property.Category)
					{
						case "Priority":
							e.Value = priority;
							break;

						case "Points":
							e.Value = pointCount;
							break;

						case "UserData":
							e.Value = userData;
							break;
					}
				}

				public PolygonKitProperty(HPS.PolygonKit kit)
				{
					// The handler reads fields assigned further down this constructor, so they are
					// in place before the grid can ask for any row.
					GetValue += new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec.PropertySpecEventHandler(this.PolygonKitProperty_GetValue);

					// This local shadows the field of the same name, which is why the field is
					// assigned through this.priority.
					int priority;
					if (kit.ShowPriority(out priority))
					{
						this.priority = priority;
						Properties.Add(new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec("Priority", typeof(int), "Priority", false));
					}

					HPS.Point[] points;
					if (kit.ShowPoints(out points))
					{
						pointCount = points.Length;
						// Only the length is kept, so the row shows a count and the point
						// coordinates are not retained.
						Properties.Add(new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec("Count", typeof(int), "Points", true));
					}

					IntPtr[] keyArray;
					byte[][] dataArray;
					// Keys and data are paired by index: entry i combines keyArray[i] with
					// dataArray[i]. The loop length follows keyArray.
					if (kit.ShowUserData(out keyArray, out dataArray))
					{
						userData = new UserDataProperty[keyArray.Length];
						for (int i = 0; i < userData.Length; i++)
						{
							userData[i] = new UserDataProperty(keyArray[i], dataArray[i]);
						}
						Properties.Add(new PropertySpec("UserData", typeof(UserDataProperty[]), "UserData", false));
					}
				}

				int priority;
				int pointCount;
				UserDataProperty[] userData;
			}

			/// <summary>
			/// Groups the per-vertex and per-face attribute summaries of a shell. ToString returns
			/// an empty string, so the expandable node shows no summary text beside its name.
			/// </summary>
			[TypeConverter(typeof(ExpandableObjectConverter))]
			public class PolyhedronProperty
			{
				[ReadOnly(true)]
				public ComponentMaterialProperty VertexColors
				{
					get
					{
						return vertexColors;
					}
				}
			
				[ReadOnly(true)]
				public ValiditiesProperty<bool> VertexNormals
				{
					get
					{
						return vertexNormals;
					}
				}

				[ReadOnly(true)]
				public TextureParametersProperty VertexParameters
				{
					get
					{
						return vertexParameters;
					}
				}

				[ReadOnly(true)]
				public ValiditiesProperty<bool> VertexVisibilities
				{
					get
					{
						return vertexVisibilities;
					}
				}

				[ReadOnly(true)]
				public ValiditiesProperty<Material.Type> FaceColors
				{
					get
					{
						return faceColors;
					}
				}

				[ReadOnly(true)]
				public ValiditiesProperty<bool> FaceNormals
				{
					get
					{
						return faceNormals;
					}
				}

				[ReadOnly(true)]
				public ValiditiesProperty<bool> FaceVisibilities
				{
					get
					{
						return faceVisibilities;
					}
				}

				public override string ToString()
				{
					return string.Empty;
				}

				/// <summary>
				/// Each query spans index 0 up to the given count, so vertexCount and faceCount
				/// should match the kit's own counts, as ShellKitProperty passes them. The valids,
				/// normals and visibilities variables are reused across calls. Each wrapper is
				/// built from the array just written, before the next call replaces it.
				/// </summary>
				public PolyhedronProperty(UInt64 vertexCount, UInt64 faceCount, ShellKit kit)
				{
					vertexColors = new ComponentMaterialProperty(vertexCount, kit);

					bool[] valids;
					Vector[] normals;
					kit.ShowVertexNormalsByRange(0, vertexCount, out valids, out normals);
					vertexNormals = new ValiditiesProperty<bool>(valids, false);

					float[] parameters;
					UInt64 dimension;
					kit.ShowVertexParametersByRange(0, vertexCount, out valids, out parameters, out dimension);
					vertexParameters = new TextureParametersProperty(valids, dimension);

					bool[] visibilities;
					kit.ShowVertexVisibilitiesByRange(0, vertexCount, out valids, out visibilities);
					vertexVisibilities = new ValiditiesProperty<bool>(valids, false);

					Material.Type[] types;
					RGBColor[] colors;
					float[] alphas;
					kit.ShowFaceColorsByRange(0, faceCount, out types, out colors, out alphas);
					faceColors = new ValiditiesProperty<Material.Type>(types, Material.Type.None);

					kit.ShowFaceNormalsByRange(0, faceCount, out valids, out normals);
					faceNormals = new ValiditiesProperty<bool>(valids, false);

					kit.ShowFaceVisibilitiesByRange(0, faceCount, out valids, out visibilities);
					faceVisibilities = new ValiditiesProperty<bool>(valids, false);
				}

				ComponentMaterialProperty vertexColors;
				ValiditiesProperty<bool> vertexNormals;
				TextureParametersProperty vertexParameters;
				ValiditiesProperty<bool> vertexVisibilities;
				ValiditiesProperty<Material.Type> faceColors;
				ValiditiesProperty<bool> faceNormals;
				ValiditiesProperty<bool> faceVisibilities;
			}

			/// <summary>
			/// Describes one grid row: its display name, its type as an assembly-qualified string,
			/// its category, and whether it expands.
			/// </summary>
			public class PropertySpec
			{
				public object DefaultValue { get; set; }

				public string Name { get; set; }

				public string TypeName { get; set; }

				public string Category { get; set; }

				public bool IsExpandable { get; set; }

				public bool IsReadOnly { get; set; }

				/// <summary>
				/// Converts the Type to its AssemblyQualifiedName so that
				/// PropertySpecDescriptor.PropertyType can turn it back with Type.GetType; for
				/// example, typeof(int) resolves to System.Int32 again.
				/// </summary>
				public PropertySpec(string name, Type type, string category, bool expandable = false) : this(name, type.AssemblyQualifiedName, category, expandable)
				{
				}

				public PropertySpec(string name, string typeName, string category, bool expandable)
				{
					Name = name;
					TypeName = typeName;
					Category = category;
					IsExpandable = expandable;
					// New specs start with no default, so CanResetValue returns false for them
					// until DefaultValue is assigned.
					IsReadOnly = true;
					DefaultValue = null;
				}

				/// <summary>
				/// The signature of the GetValue handlers that the DynamicProperty subclasses
				/// attach.
				/// </summary>
				public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
			}

			/// <summary>
			/// Bridges a PropertySpec to PropertyDescriptor so a grid can read and write the row
			/// through the DynamicProperty that owns it. The component argument the grid passes is
			/// not used to find the value.
			/// </summary>
			public class PropertySpecDescriptor : PropertyDescriptor
			{
				public override Type ComponentType
				{
					get
					{
						return spec.GetType();
					}
				}

				/// <summary>
				/// Read-only status comes from the attributes given to the base constructor, not
				/// from spec.IsReadOnly.
				/// </summary>
				public override bool IsReadOnly
				{
					get
					{
						return Attributes.Matches(ReadOnlyAttribute.Yes);
					}
				}

				public override Type PropertyType
				{
					get
					{
						// Resolves the stored assembly-qualified name back to a Type. Type.GetType
						// returns null if the name cannot be resolved.
						return Type.GetType(spec.TypeName);
					}
				}

				/// <summary>
				/// Without a default there is nothing to reset to. Otherwise the row is resettable
				/// only while its current value differs from the default; for example, a current
				/// value of 5 with a default of 0 gives true.
				/// </summary>
				public override bool CanResetValue(object component)
				{
					if (spec.DefaultValue == null)
					{
						return false;
					}
					return !GetValue(component).Equals(spec.DefaultValue);
				}

				public override object GetValue(object component)
				{
					// The args start with a null Value, and the responding handler writes into
					// e.Value. A spec that no handler matches therefore reads back as null.
					PropertySpecEventArgs e = new PropertySpecEventArgs(spec, null);
					dynamicProperty.OnGetValue(e);
					return e.Value;
				}

				public override void ResetValue(object component)
				{
					// A reset is a write of the default value through the same path as SetValue.
					SetValue(component, spec.DefaultValue);
				}

				public override void SetValue(object component, object value)
				{
					PropertySpecEventArgs e = new PropertySpecEventArgs(spec, value);
					dynamicProperty.OnSetValue(e);
				}

				/// <summary>
				/// Returns false when both the default and the value are null. Otherwise it returns
				/// true whenever the value differs from the default.
				/// </summary>
				public override bool ShouldSerializeValue(object component)
				{
					var value = GetValue(component);
					if (spec.DefaultValue == null && value == null)
					{
						return false;
					}
					return !value.Equals(spec.DefaultValue);
				}

				/// <summary>
				/// name is the text the grid shows, item supplies the type, category and default,
				/// and property receives the get and set calls.
				/// </summary>
				public PropertySpecDescriptor(PropertySpec item, DynamicProperty property, string name, Attribute[] attrs) : base(name, attrs)
				{
					dynamicProperty = property;
					spec = item;
				}

				DynamicProperty dynamicProperty;
				PropertySpec spec;
			}

			/// <summary>
			/// Carries the spec being queried and a mutable Value. Handlers fill Value on reads,
			/// and on writes it carries the new value.
			/// </summary>
			public class PropertySpecEventArgs : EventArgs
			{
				public PropertySpec Property
				{
					get
					{
						return spec;
					}
				}

				public object Value
				{
					get
					{
						return value;
					}
					set
					{
						this.value = value;
					}
				}

				public PropertySpecEventArgs(PropertySpec property, object value)
				{
					spec = property;
					Value = value;
				}

				readonly PropertySpec spec;
				object value;
			}

			/// <summary>
			/// Shows only the color channels that are set. A channel within 1e-9 of -1 gets no row;
			/// for example, red 0.5 with green -1 shows Red and omits Green.
			/// </summary>
			public class RGBAColorProperty : DynamicProperty
			{
				/// <summary>
				/// The specs below have a null category, so this handler matches on Name instead.
				/// </summary>
				private void RGBAColorProperty_GetValue(object sender, PropertySpecEventArgs e)
				{
					switch (e.Property.Name)
					{
						case "Red":
							e.Value = color.red;
							break;

						case "Green":
							e.Value = color.green;
							break;

						case "Blue":
							e.Value = color.blue;
							break;

						case "Alpha":
							e.Value = color.alpha;
							break;
					}
				}

				public RGBAColorProperty(HPS.RGBAColor color)
				{
					GetValue += new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec.PropertySpecEventHandler(this.RGBAColorProperty_GetValue);
					this.color = color;
					if (!Math3DUtilities.Equal(color.red, -1f, 1e-9f))
					{
						Properties.Add(new PropertySpec("Red", typeof(float), null, false));
					}
					if (!Math3DUtilities.Equal(color.green, -1f, 1e-9f))
					{
						Properties.Add(new PropertySpec("Green", typeof(float), null, false));
					}
					if (!Math3DUtilities.Equal(color.blue, -1f, 1e-9f))
					{
						Properties.Add(new PropertySpec("Blue", typeof(float), null, false));
					}
					if (!Math3DUtilities.Equal(color.alpha, -1f, 1e-9f))
					{
						Properties.Add(new PropertySpec("Alpha", typeof(float), null, false));
					}
				}

				HPS.RGBAColor color;
			}

			/// <summary>
			/// Summarizes one segment: its name, priority, bounding volumes, and counts of its
			/// direct subsegments and geometry by kind.
			/// </summary>
			public class SegmentProperty : DynamicProperty
			{
				private void SegmentProperty_GetValue(object sender, PropertySpecEventArgs e)
				{
					// Several rows share the names "Value" and "Count", so they are told apart by
					// category. "Bounding" holds two rows, so it switches again on Name.
					var category = e.Property.Category;
					switch (category)
					{
						case "Name":
							e.Value = segmentName;
							break;

						case "Priority":
							e.Value = nodePriority;
							break;

						case "Bounding":
							switch (e.Property.Name)
							{
								case "Sphere":
									e.Value = boundingSphere;
									break;

								case "Cuboid":
									e.Value = boundingCuboid;
									break;
							}
							break;

						// Each count category reads the matching TitleCount from the dictionary.
						// These strings must equal the titles registered in the constructor,
						// because each title becomes the category of its Count row.
						case "Subsegments":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Subsegment])).Count;
							break;

						case "Cutting Sections":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.CuttingSection])).Count;
							break;

						case "Shells":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Shell])).Count;
							break;

						case "Meshes":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Mesh])).Count;
							break;

						case "Grids":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Grid])).Count;
							break;

						case "NURBS Surfaces":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.NURBSSurface])).Count;
							break;

						case "Cylinders":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Cylinder])).Count;
							break;

						case "Spheres":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Sphere])).Count;
							break;

						case "Polygons":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Polygon])).Count;
							break;

						case "Circles":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Circle])).Count;
							break;

						case "Circular Wedges":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.CircularWedge])).Count;
							break;

						case "Ellipses":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Ellipse])).Count;
							break;

						case "Lines":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Line])).Count;
							break;

						case "NURBS Curves":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.NURBSCurve])).Count;
							break;

						case "Circular Arcs":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.CircularArc])).Count;
							break;

						case "Elliptical Arcs":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.EllipticalArc])).Count;
							break;

						case "Infinite Lines":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.InfiniteLine])).Count;
							break;

						case "Infinite Rays":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.InfiniteRay])).Count;
							break;

						case "Markers":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Marker])).Count;
							break;

						case "Text":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Text])).Count;
							break;

						case "References":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Reference])).Count;
							break;

						case "Distant Lights":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.DistantLight])).Count;
							break;

						case "Spotlights":
							e.Value = ((TitleCount)(searchCountDictionary[Search.Type.Spotlight])).Count;
							break;
					}
				}

				public SegmentProperty(HPS.SegmentKey key)
				{
					GetValue += new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec.PropertySpecEventHandler(this.SegmentProperty_GetValue);
					segmentName = key.Name();
					// The name row is always added. Priority and bounding rows are added only when
					// the key reports them.
					Properties.Add(new PropertySpec("Value", typeof(string), "Name", false));

					if (key.ShowPriority(out nodePriority))
					{
						Properties.Add(new PropertySpec("Value", typeof(int), "Priority", false));
					}

					BoundingKit boundingKit;
					if (key.ShowBounding(out boundingKit))
					{
						SimpleSphere sphere;
						SimpleCuboid cuboid;
						// Both volumes from the bounding kit are wrapped and shown together, one
						// row each.
						boundingKit.ShowVolume(out sphere, out cuboid);

						boundingSphere = new SimpleSphereProperty(sphere);
						Properties.Add(new PropertySpec("Sphere", typeof(SimpleSphereProperty), "Bounding", true));

						boundingCuboid = new SimpleCuboidProperty(cuboid);
						Properties.Add(new PropertySpec("Cuboid", typeof(SimpleCuboidProperty), "Bounding", true));
					}

					// Every listed search type starts at zero. OrderedDictionary keeps insertion
					// order, so the count rows appear in the order listed here.
					searchCountDictionary = new OrderedDictionary
						{
							{Search.Type.Subsegment, new TitleCount("Subsegments", 0)},
							{Search.Type.CuttingSection, new TitleCount("Cutting Sections", 0)},
							{Search.Type.Shell, new TitleCount("Shells", 0)},
							{Search.Type.Mesh, new TitleCount("Meshes", 0)},
							{Search.Type.Grid, new TitleCount("Grids", 0)},
							{Search.Type.NURBSSurface, new TitleCount("NURBS Surfaces", 0)},
							{Search.Type.Cylinder, new TitleCount("Cylinders", 0)},
							{Search.Type.Sphere, new TitleCount("Spheres", 0)},
							{Search.Type.Polygon, new TitleCount("Polygons", 0)},
							{Search.Type.Circle, new TitleCount("Circles", 0)},
							{Search.Type.CircularWedge, new TitleCount("Circular Wedges", 0)},
							{Search.Type.Ellipse, new TitleCount("Ellipses", 0)},
							{Search.Type.Line, new TitleCount("Lines", 0)},
							{Search.Type.NURBSCurve, new TitleCount("NURBS Curves", 0)},
							{Search.Type.CircularArc, new TitleCount("Circular Arcs", 0)},
							{Search.Type.EllipticalArc, new TitleCount("Elliptical Arcs", 0)},
							{Search.Type.InfiniteLine, new TitleCount("Infinite Lines", 0)},
							{Search.Type.InfiniteRay, new TitleCount("Infinite Rays", 0)},
							{Search.Type.Marker, new TitleCount("Markers", 0)},
							{Search.Type.Text, new TitleCount("Text", 0)},
							{Search.Type.Reference, new TitleCount("References", 0)},
							{Search.Type.DistantLight, new TitleCount("Distant Lights", 0)},
							{Search.Type.Spotlight, new TitleCount("Spotlights", 0)},
						};

					var results = default(SearchResults);
					// Searches subsegments and geometry within this segment only. Find returns the
					// number of hits, and the iterator is walked only when that number is
					// positive.
					if (key.Find(new Search.Type[] { Search.Type.Subsegment, Search.Type.Geometry }, Search.Space.SegmentOnly, out results) > 0)
					{
						var resultsIterator = results.GetIterator();
						while (resultsIterator.IsValid())
						{
							// Each hit increments the entry for its first result type. For
							// example, two shells and one subsegment yield Shells 2 and
							// Subsegments 1.
							var resultTypes = resultsIterator.GetResultTypes();
							((TitleCount)searchCountDictionary[resultTypes[0]]).Count += 1;
							resultsIterator.Next();
						}
					}
				
					// Adds rows only for types with at least one hit, so kinds absent from the
					// segment do not appear.
					foreach (DictionaryEntry pair in searchCountDictionary)
					{
						var titleCount = (TitleCount)pair.Value;
						if (titleCount.Count > 0)
						{
							Properties.Add(new PropertySpec("Count", typeof(UInt64), titleCount.Title, false));
						}
					}
				}

				string segmentName;
				int nodePriority;
				SimpleSphereProperty boundingSphere;
				SimpleCuboidProperty boundingCuboid;
				OrderedDictionary searchCountDictionary;
			}

			/// <summary>
			/// Gives one row per selectability setting the kit reports. Each row sits under its own
			/// category and all of them share the name "Val".
			/// </summary>
			public class SelectabilityKitProperty : DynamicProperty
			{
				private void SelectabilityKitProperty_GetValue(object sender, PropertySpecEventArgs e)
				{
					var category = e.Property.Category;
					switch (category)
					{
						case "Windows":
							e.Value = windows;
							break;

						case "Edges":
							e.Value = edges;
							break;

						case "Faces":
							e.Value = faces;
							break;

						case "Lights":
							e.Value = lights;
							break;

						case "Lines":
							e.Value = lines;
							break;

						case "Markers":
							e.Value = markers;
							break;

						case "Vertices":
							e.Value = vertices;
							break;

						case "Text":
							e.Value = text;
							break;
					}
				}

				public SelectabilityKitProperty(HPS.SelectabilityKit kit)
				{
					GetValue += new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec.PropertySpecEventHandler(this.SelectabilityKitProperty_GetValue);

					// One local is reused for every query. Each value is copied to its field
					// before the next call overwrites it.
					HPS.Selectability.Value value;

					if (kit.ShowWindows(out value))
					{
						windows = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Windows", false));
					}
					if (kit.ShowEdges(out value))
					{
						edges = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Edges", false));
					}
					if (kit.ShowFaces(out value))
					{
						faces = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Faces", false));
					}
					if (kit.ShowLights(out value))
					{
						lights = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Lights", false));
					}
					if (kit.ShowLines(out value))
					{
						lines = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Lines", false));
					}
					if (kit.ShowMarkers(out value))
					{
						markers = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Markers", false));
					}
					if (kit.ShowVertices(out value))
					{
						vertices = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Vertices", false));
					}
					if (kit.ShowText(out value))
					{
						text = value;
						Properties.Add(new PropertySpec("Val", typeof(HPS.Selectability.Value), "Text", false));
					}
				}

				HPS.Selectability.Value windows;
				HPS.Selectability.Value edges;
				HPS.Selectability.Value faces;
				HPS.Selectability.Value lights;
				HPS.Selectability.Value lines;
				HPS.Selectability.Value markers;
				HPS.Selectability.Value vertices;
				HPS.Selectability.Value text;
			}

			/// <summary>
			/// Uses the same pattern for selection options: each reported setting is cached and
			/// given a row under its own category.
			/// </summary>
			public class SelectionOptionsKitProperty : DynamicProperty
			{
				private void SelectionOptionsKitProperty_GetValue(object sender, PropertySpecEventArgs e)
				{
					switch (e.Property.Category)
					{
						case "Proximity":
							e.Value = proximity;
							break;

						case "Level":
							e.Value = level;
							break;

						case "InternalLimit":
							e.Value = internalLimit;
							break;

						case "RelatedLimit":
							e.Value = relatedLimit;
							break;

						case "Sorting":
							e.Value = sorting;
							break;

						case "Algorithm":
							e.Value = algorithm;
							break;

						case "Granularity":
							e.Value = granularity;
							break;
					}
				}

				public SelectionOptionsKitProperty(HPS.SelectionOptionsKit kit)
				{
					GetValue += new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec.PropertySpecEventHandler(this.SelectionOptionsKitProperty_GetValue);

					float proximity;
					if (kit.ShowProximity(out proximity))
					{
						this.proximity = proximity;
						Properties.Add(new PropertySpec("Proximity", typeof(float), "Proximity", false));
					}

					HPS.Selection.Level level;
					if (kit.ShowLevel(out level))
					{
						this.level = level;
						Properties.Add(new PropertySpec("Level", typeof(HPS.Selection.Level), "Level", false));
					}

					// The limit local serves both limits. The two rows share the name "Limit" and
					// differ only by category.
					UInt64 limit;
					if (kit.ShowInternalLimit(out limit))
					{
						internalLimit = limit;
						Properties.Add(new PropertySpec("Limit", typeof(UInt64), "InternalLimit", false));
					}

					if (kit.ShowRelatedLimit(out limit))
					{
						relatedLimit = limit;
						Properties.Add(new PropertySpec("Limit", typeof(UInt64), "RelatedLimit", false));
					}

					HPS.Selection.Sorting sorting;
					if (kit.ShowSorting(out sorting))
					{
						this.sorting = sorting;
						Properties.Add(new PropertySpec("Sorted", typeof(HPS.Selection.Sorting), "Sorting", false));
					}

					HPS.Selection.Algorithm algorithm;
					if (kit.ShowAlgorithm(out algorithm))
					{
						this.algorithm = algorithm;
						Properties.Add(new PropertySpec("Algorithm", typeof(HPS.Selection.Algorithm), "Algorithm", false));
					}

					HPS.Selection.Granularity granularity;
					if (kit.ShowGranularity(out granularity))
					{
						this.granularity = granularity;
						Properties.Add(new PropertySpec("Granularity", typeof(HPS.Selection.Granularity), "Granularity", false));
					}
				}

				float proximity;
				HPS.Selection.Level level;
				UInt64 internalLimit;
				UInt64 relatedLimit;
				HPS.Selection.Sorting sorting;
				HPS.Selection.Algorithm algorithm;
				HPS.Selection.Granularity granularity;
			}

			/// <summary>
			/// Summarizes a shell: its point count, facelist size and face count, nested vertex and
			/// face attributes, and optional material mapping and user data.
			/// </summary>
			public class ShellKitProperty : DynamicProperty
			{
				private void ShellKitProperty_GetValue(object sender, PropertySpecEventArgs e)
				{
					// The "Facelist" category holds two rows, so this case switches again on Name.
					switch (e.Property.Category)
					{
						case "Points":
							e.Value = pointCount;
							break;

						case "Facelist":
							switch (e.Property.Name)
							{
								case "Facelist Size":
									// Reports the length of the facelist integer array, which is
									// separate from the face count read through GetFaceCount.
									e.Value = facelist.Length;
									break;

								case "Face Count":
									e.Value = faceCount;
									break;
							}
							break;

						case "Attributes":
							e.Value = vertexAttributes;
							break;

						case "Material Mapping":
							e.Value = materialMapping;
							break;

						case "UserData":
							e.Value = userData;
							break;
					}
				}

				public override string ToString()
				{
					return "Shell";
				}

				public ShellKitProperty(HPS.ShellKit kit)
				{
					GetValue += new SpinFire.UI.Graphics.SegmentBrowser.Properties.PropertySpec.PropertySpecEventHandler(this.ShellKitProperty_GetValue);

					// The points and facelist rows are always added, unlike the conditional rows
					// further down.
					pointCount = kit.GetPointCount();
					Properties.Add(new PropertySpec("Count", typeof(UInt64), "Points", false));

					int[] facelist;
					kit.ShowFacelist(out facelist);
					this.facelist = facelist;
					this.faceCount = kit.GetFaceCount();

					Properties.Add(new PropertySpec("Facelist Size", typeof(int), "Facelist", false));
					Properties.Add(new PropertySpec("Face Count", typeof(UInt64), "Facelist", false));

					// The counts are read from the kit again so the attribute ranges cover all of
					// its points and faces.
					vertexAttributes = new PolyhedronProperty(kit.GetPointCount(), kit.GetFaceCount(), kit);
					Properties.Add(new PropertySpec("Attributes", typeof(PolyhedronProperty), "Attributes", true));

					MaterialMappingKit materialKit;
					if (kit.ShowMaterialMapping(out materialKit))
					{
						materialMapping = new MaterialMappingKitProperty(materialKit);
						Properties.Add(new PropertySpec("Material Mapping", typeof(MaterialMappingKitProperty), "Material Mapping", true));
					}

					IntPtr[] keyArray;
					byte[][] dataArray;
					// Uses the same index pairing of keys and data as PolygonKitProperty.
					if (kit.ShowUserData(out keyArray, out dataArray))
					{
						userData = new UserDataProperty[keyArray.Length];
						for (int i = 0; i < userData.Length; i++)
						{
							userData[i] = new UserDataProperty(keyArray[i], dataArray[i]);
						}
						Properties.Add(new PropertySpec("UserData", typeof(UserDataProperty[]), "UserData", false));
					}
				}

				UInt64 pointCount;
				int[] facelist;
				PolyhedronProperty vertexAttributes;
				MaterialMappingKitProperty materialMapping;
				UInt64 faceCount;
				UserDataProperty[] userData;
			}

			/// <summary>
			/// Exposes a box's two corners. Each getter builds a new PointProperty from the stored
			/// cuboid on every read.
			/// </summary>
			[TypeConverter(typeof(ExpandableObjectConverter))]
			public class SimpleCuboidProperty
			{
				[ReadOnly(true)]
				public PointProperty Min
				{
					get
					{
						return new PointProperty(cuboid.min);
					}
				}

				[ReadOnly(true)]
				public PointProperty Max
				{
					get
					{
						return new PointProperty(cuboid.max);
					}
				}

				public override string ToString()
				{
					return "SimpleCuboid";
				}

				public SimpleCuboidProperty(HPS.SimpleCuboid cuboid)
				{
					this.cuboid = cuboid;
				}

				private HPS.SimpleCuboid cuboid;
			}

			/// <summary>
			/// Exposes a sphere's center as a nested, expandable point and its radius as a plain
			/// float.
			/// </summary>
			[TypeConverter(typeof(ExpandableObjectConverter))]
			public class SimpleSphereProperty
			{
				[ReadOnly(true)]
				public PointProperty Center
				{
					get
					{
						return new PointProperty(sphere.center);
					}
				}

				[ReadOnly(true)]
				public float Radius
				{
					get
					{
						return sphere.radius;
					}
				}

				public override string ToString()
				{
					return "SimpleSphere";
				}

				public SimpleSphereProperty(HPS.SimpleSphere sphere)
				{
					this.sphere = sphere;
				}

				private HPS.SimpleSphere sphere;
			}
		}
	}
}
