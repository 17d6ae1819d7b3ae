/*
 * Holds the ACIS import settings on top of whatever BRepAndTessellationOptions supplies: whether
 * random colors are applied and how construction and reference items are treated. A new instance
 * starts with random colors off and construction and references set to DoNotImport.
 */
namespace SpinFire.IO.Options.Import
{
	public sealed class ACISOptions : BRepAndTessellationOptions
	{
		public bool RandomColors
		{
			get
			{
				return this.randomColors;
			}
			set
			{
				this.randomColors = value;
			}
		}

		public ConstructionAndReferences ConstructionAndReferences
		{
			get
			{
				return this.constructionAndReferences;
			}
			set
			{
				this.constructionAndReferences = value;
			}
		}

		public ACISOptions()
		{
			this.RandomColors = false;
			this.ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
		}

		private bool randomColors;

		private ConstructionAndReferences constructionAndReferences;
	}
}
