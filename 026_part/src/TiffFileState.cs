using BitMiracle.LibTiff.Classic;

/// <summary>
/// Holds the opened TIFF file and the number of directories it contains.
/// </summary>
internal class TiffFileState
{
	public TiffFileState()
	{
		Tiff = null;
		DirectoryCount = 0;
	}

	public Tiff Tiff { get; set; }
	/// <summary>
	/// Stays zero unless TryOpen found at least one directory.
	/// </summary>
	public int DirectoryCount { get; set; }
}
