/*
 * Adapts the shared STL export model for the UI. The constructor creates an STL options model from
 * the file path and this export model, sets it as OptionsModel, and copies nine settings into
 * Options, most of them tessellation controls. Each UpdateOptionModel call runs the base handling
 * and then copies all nine values again, so Options follows the UI model. SaveFilePath reads and
 * writes through to the options model.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// STLExportModel
	/// Contains all the settings regarding STL file export option.
	/// </summary>
	public class STLExportModel : SpinFire.Graphics.Models.Export.STLExportModel
	{
		readonly STLOptionsModel m_STLOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_STLOptions.SaveFilePath;
			}
			set
			{
				m_STLOptions.SaveFilePath = value;
			}
		}

		#endregion

		#region Private Methods

		private void UpdateOptions()
		{
			Options.AccurateTessellation = m_STLOptions.AccurateTessellation;
			Options.Binary = m_STLOptions.Binary;
			// The UI property and the Options property have different names, but the value is
			// copied as it is.
			Options.CurrentTessellationRetention = m_STLOptions.CurrentTessellationRetention;
			Options.OnlyVisible = m_STLOptions.OnlyVisible;
			Options.TessellationAngleTolerance = m_STLOptions.TessellationAngleTolerance;
			Options.TessellationChordHeightLimit = m_STLOptions.TessellationChordHeightLimit;
			Options.TessellationChordHeightRatio = m_STLOptions.TessellationChordHeightRatio;
			Options.TessellationChordLimitType = m_STLOptions.TessellationChordLimitType;
			Options.TessellationLevel = m_STLOptions.TessellationLevel;
		}

		private STLOptionsModel GetOptionModelWithData(string filePath)
		{
			return new STLOptionsModel(filePath, this);
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class processes the change before the settings are recopied.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// STL Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public STLExportModel(string filePath)
			: base(filePath, new STLOptions())
		{
			// The field must be assigned before UpdateOptions, which reads it.
			m_STLOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_STLOptions;
			UpdateOptions();
		}

		#endregion
	}
}
