/*
 * Adapts the shared PRC export model for the UI. The constructor builds a PRC options model from
 * the file path and this export model, registers it as OptionsModel, and copies five settings from
 * it into Options. The settings are recopied after each UpdateOptionModel call. SaveFilePath reads
 * and writes through to the options model.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// PRCExportModel
	/// Contains all the settings regarding PRC file export option.
	/// </summary>
	public class PRCExportModel : SpinFire.Graphics.Models.Export.PRCExportModel
	{
		readonly PRCOptionsModel m_PRCOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_PRCOptions.SaveFilePath;
			}
			set
			{
				m_PRCOptions.SaveFilePath = value;
			}
		}

		#endregion

		#region Private Methods

		private void UpdateOptions()
		{
			// Settings without a matching line here stay at their values in the PRCOptions object
			// created in the base constructor call.
			Options.AttributeRemoval = m_PRCOptions.AttributeRemoval;
			Options.BRepCompression = m_PRCOptions.BRepCompression;
			Options.BRepRemoval = m_PRCOptions.BRepRemoval;
			Options.OnlyVisible = m_PRCOptions.OnlyVisible;
			Options.TessellationCompression = m_PRCOptions.TessellationCompression;
		}

		private PRCOptionsModel GetOptionModelWithData(string filePath)
		{
			return new PRCOptionsModel(filePath, this);
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class processes the change before the copy.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// PRC Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public PRCExportModel(string filePath)
			: base(filePath, new PRCOptions())
		{
			// The field must be assigned before UpdateOptions, which reads it.
			m_PRCOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_PRCOptions;
			UpdateOptions();
		}

		#endregion
	}
}
