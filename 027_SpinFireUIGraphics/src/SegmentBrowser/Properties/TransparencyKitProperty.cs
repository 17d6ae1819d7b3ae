/*
 * Presents a transparency kit's settings in a property grid. The constructor reads each setting
 * from the kit and adds a PropertySpec only for those the kit reports as set, caching the values
 * in fields. OnPropertyGet, wired to GetValue, returns the cached value by matching the spec's
 * category. For the depth-peeling minimum area it also matches by name, because area and units
 * share one category.
 */
using System.ComponentModel;
using System.Drawing.Design;
using HPS;
using IO=System.IO.Path;
using ExpandableObjectConverter = System.ComponentModel.ExpandableObjectConverter;
using Path = HPS.Transparency.Method;
using Algorithm = HPS.Transparency.Algorithm;
using AreaUnits = HPS.Transparency.AreaUnits;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
	public class TransparencyKitProperty : DynamicProperty
	{
		Path _transparencyKindType;
		Algorithm _algorithmType;
		uint _depthPeelingLayers;
		float _area;
		AreaUnits _units;
		bool _depthWriting;

		public TransparencyKitProperty(TransparencyKit kit)
		{
			GetValue += OnPropertyGet;

			// A false return from a Show call means the kit leaves that setting unset, so no row
			// is added for it.
			if (kit.ShowMethod(out _transparencyKindType))
			{
				Properties.Add(new PropertySpec("Style", typeof (Path), "Method"));
			}

			if (kit.ShowAlgorithm(out _algorithmType))
			{
				Properties.Add(new PropertySpec("Algorithm", typeof (Algorithm), "Algorithm"));
			}

			if (kit.ShowDepthPeelingLayers(out _depthPeelingLayers))
			{
				Properties.Add(new PropertySpec("Layers", typeof (uint), "DepthPeelingLayers"));
			}

			if (kit.ShowDepthPeelingMinimumArea(out _area, out _units))
			{
				Properties.Add(new PropertySpec("Area", typeof (float), "DepthPeelingMinimumArea"));
				Properties.Add(new PropertySpec("Units", typeof (AreaUnits), "DepthPeelingMinimumArea"));
			}

			if (kit.ShowDepthWriting(out _depthWriting))
			{
				Properties.Add(new PropertySpec("State", typeof (bool), "DepthWriting"));
			}
		}

		/// <summary>
		/// Values come from the snapshot taken at construction, so later changes to the kit are not
		/// reflected.
		/// </summary>
		void OnPropertyGet(object sender, PropertySpecEventArgs e)
		{
			switch (e.Property.Category)
			{
				case "Method":
					e.Value = _transparencyKindType;
					break;
				case "Algorithm":
					e.Value = _algorithmType;
					break;
				case "DepthPeelingLayers":
					e.Value = _depthPeelingLayers;
					break;

				case "DepthPeelingMinimumArea":
					switch (e.Property.Name)
					{
						case "Area":
							e.Value = _area;
							break;

						case "Units":
							e.Value = _units;
							break;
					}
					break;

				case "DepthWriting":
					e.Value = _depthWriting;
					break;
			}
		}
	}
}
