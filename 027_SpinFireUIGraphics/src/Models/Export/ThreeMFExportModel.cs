using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// ThreeMFExportModel
	/// Contains all the settings regarding 3mf file export option.
	/// </summary>
	public class ThreeMFExportModel : SpinFire.Graphics.Models.Export.ThreeMFExportModel
	{
		readonly ThreeMFOptionsModel m_ThreeMFOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_ThreeMFOptions.SaveFilePath;
			}
			set
			{
				m_ThreeMFOptions.SaveFilePath = value;
			}
		}

		#endregion

		#region Private Methods

		private void UpdateOptions()
		{
			Options.AccurateTessellation = m_ThreeMFOptions.AccurateTessellation;
			// The text fields are copied as they are, with no trimming or null check.
			Options.Copyright = m_ThreeMFOptions.Copyright;
			Options.Description = m_ThreeMFOptions.Description;
			Options.LicenseTerms = m_ThreeMFOptions.LicenseTerms;
			Options.OnlyVisible = m_ThreeMFOptions.OnlyVisible;
			Options.RetainCurrentTessellationLevel = m_ThreeMFOptions.RetainCurrentTessellationLevel;
			Options.TessellationAngleTolerance = m_ThreeMFOptions.TessellationAngleTolerance;
			Options.TessellationChordHeightLimit = m_ThreeMFOptions.TessellationChordHeightLimit;
			Options.TessellationChordHeightRatio = m_ThreeMFOptions.TessellationChordHeightRatio;
			Options.TessellationChordLimitType = m_ThreeMFOptions.TessellationChordLimitType;
			Options.TessellationUseCurvature = m_ThreeMFOptions.TessellationUseCurvature;
			Options.TessellationLevel = m_ThreeMFOptions.TessellationLevel;
			Options.TessellationMaximumStitchLength = m_ThreeMFOptions.TessellationMaximumStitchLength;
			Options.TessellationGridAligned = m_ThreeMFOptions.TessellationGridAligned;
		}

		private ThreeMFOptionsModel GetOptionModelWithData(string filePath)
		{
			return new ThreeMFOptionsModel(filePath, this);
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class handles the change first, and then all fourteen values are refreshed.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// ThreeMF Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public ThreeMFExportModel(string filePath)
			: base(filePath, new ThreeMFOptions())
		{
			// The field must be assigned before UpdateOptions, which reads it.
			m_ThreeMFOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_ThreeMFOptions;
			UpdateOptions();
		}

		#endregion
	}
}
