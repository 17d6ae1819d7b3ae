namespace SpinFire.IO.Options.Interfaces
{
	/// <summary>
	/// The loading switches that every Exchange import reads from its format's options.
	/// </summary>
	public interface IExchangeOptions
	{
		bool PreventThumbnailCreation { get; set; }

		bool LoadSurfacesOnDemand { get; set; }

		bool StaticModelEnabled { get; set; }

		bool Surfaces { get; set; }

		bool Solids { get; set; }
	}

	/// <summary>
	/// Options of formats that carry B-rep or other geometry with the Exchange switches.
	/// </summary>
	public interface IGeometryOptions : IExchangeOptions
	{
	}

	/// <summary>
	/// Options of mesh formats, read with the Exchange switches (thumbnail creation among them).
	/// </summary>
	public interface IThumbnailGenerator : IExchangeOptions
	{
	}

	/// <summary>
	/// Options of formats whose surfaces may load on demand.
	/// </summary>
	public interface ILoadOnDemandOptions : IExchangeOptions
	{
	}
}
