/*
 * Abstract base holding six tessellation settings that derived options classes inherit. The
 * protected constructor gives each one a starting value before the derived constructor body runs,
 * so derived classes see filled-in values and can overwrite them. Properties are bare field
 * wrappers with no range checks, so negative, zero or NaN doubles are stored as given.
 */
namespace SpinFire.IO.Options
{
	public abstract class TessellationOptions
	{
		public TessellationChordLimit TessellationChordLimitType
		{
			get
			{
				return this.tessellationChordLimitType;
			}
			set
			{
				this.tessellationChordLimitType = value;
			}
		}

		public TessellationLevel TessellationLevel
		{
			get
			{
				return this.tessellationLevel;
			}
			set
			{
				this.tessellationLevel = value;
			}
		}

		public double TessellationChordHeightLimit
		{
			get
			{
				return this.tessellationChordHeightLimit;
			}
			set
			{
				this.tessellationChordHeightLimit = value;
			}
		}

		public double TessellationAngleTolerance
		{
			get
			{
				return this.tessellationAngleTolerance;
			}
			set
			{
				this.tessellationAngleTolerance = value;
			}
		}

		public bool AccurateTessellation
		{
			get
			{
				return this.accurateTessellation;
			}
			set
			{
				this.accurateTessellation = value;
			}
		}

		/// <summary>
		/// Kept alongside TessellationChordHeightLimit; both values are stored whatever
		/// TessellationChordLimitType is, and nothing in this class chooses between them.
		/// </summary>
		public double TessellationChordHeightRatio
		{
			get
			{
				return this.tessellationChordHeightRatio;
			}
			set
			{
				this.tessellationChordHeightRatio = value;
			}
		}

		/// <summary>
		/// Defaults: medium level, Ratio chord limit type, a chord height limit of 10.0, an angle
		/// tolerance of 40.0, a chord height ratio of 2000.0 and accurate tessellation off.
		/// </summary>
		protected TessellationOptions()
		{
			this.AccurateTessellation = false;
			this.TessellationLevel = TessellationLevel.Medium;
			this.TessellationChordLimitType = TessellationChordLimit.Ratio;
			this.TessellationChordHeightLimit = 10.0;
			this.TessellationAngleTolerance = 40.0;
			this.TessellationChordHeightRatio = 2000.0;
		}

		private TessellationChordLimit tessellationChordLimitType;

		private TessellationLevel tessellationLevel;

		private double tessellationChordHeightLimit;

		private double tessellationAngleTolerance;

		private bool accurateTessellation;

		private double tessellationChordHeightRatio;
	}
}
