/*
 * Holds the measured physical properties of one assembly item as a data-contract object: volume,
 * surface area, center of mass, the Min and Max corner points, and the sides and volume of a
 * minimum box. The constructor also builds a bracketed display line from caller-formatted text
 * pieces. ToString returns that stored line, so later changes to the numeric properties do not
 * change what is displayed.
 */
using System;
using System.Runtime.Serialization;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Models.Assembly
{
	/// <summary>
	/// AssemblyItemPhysicalPropertiesModel
	/// </summary>
	[DataContract]
	public class AssemblyItemPhysicalPropertiesModel
	{
		#region Public Properties

		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public Double Volume { get; set; }

		[DataMember]
		public Double SurfaceArea { get; set; }

		[DataMember]
		public Point3D CenterOfMass { get; set; }

		[DataMember]
		public Point3D Min { get; set; }

		[DataMember]
		public Point3D Max { get; set; }

		[DataMember]
		public Double MinimumBoxDx { get; set; }

		[DataMember]
		public Double MinimumBoxDy { get; set; }

		[DataMember]
		public Double MinimumBoxDz { get; set; }

		[DataMember]
		public Double MinimumBoxVolume { get; set; }

		/// <summary>
		/// Only the constructor sets this line, and nothing rebuilds it from the other properties.
		/// </summary>
		[DataMember]
		public String Text { get; set; }

		#endregion

		#region Public Methods

		public override string ToString()
		{
			return Text;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// AssemblyItemPhysicalPropertiesModel Constructor
		/// </summary>
		public AssemblyItemPhysicalPropertiesModel(string name, double volume, double surfaceArea, Point3D centerOfMass, Point3D min, Point3D max, double minimumBoxDx, double minimumBoxDy, double minimumBoxDz, double minimumBoxVolume, string volumeText, string surfaceAreaText, string minText, string maxText, string centerOfMassText, string minimumBoxText, string minimumBoxVolumeText)
		{
			Name = name;
			Volume = volume;
			SurfaceArea = surfaceArea;
			CenterOfMass = centerOfMass;
			Min = min;
			Max = max;
			MinimumBoxDx = minimumBoxDx;
			MinimumBoxDy = minimumBoxDy;
			MinimumBoxDz = minimumBoxDz;
			MinimumBoxVolume = minimumBoxVolume;
			// The pieces are joined in a fixed order that differs from the parameter order: center
			// of mass comes after min and max. For example, name "Part1" with pieces "V", "A",
			// "Mn", "Mx", "C", "B" and "BV" gives "[Part1: V, A, Mn, Mx, C, B, BV]". A null piece
			// is joined as an empty string.
			Text = "[" + Name + ": " + volumeText + ", " + surfaceAreaText + ", " + minText + ", " + maxText + ", " + centerOfMassText + ", " + minimumBoxText + ", " + minimumBoxVolumeText + "]";
		}

		#endregion
	}
}
