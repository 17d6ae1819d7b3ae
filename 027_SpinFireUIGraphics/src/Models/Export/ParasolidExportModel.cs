/*
 * Adapts the shared Parasolid export model for the UI. The constructor creates a Parasolid options
 * model from the file path and this export model, installs it as OptionsModel, and copies three
 * settings from it into Options. The same copy runs again after the base class handles each
 * UpdateOptionModel call. SaveFilePath reads and writes through to the options model.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// ParasolidExportModel
	/// Contains all the settings regarding parasolid file export option.
	/// </summary>
	public class ParasolidExportModel : SpinFire.Graphics.Models.Export.ParasolidExportModel
	{
		readonly ParasolidOptionsModel m_ParasolidOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_ParasolidOptions.SaveFilePath;
			}
			set
			{
				m_ParasolidOptions.SaveFilePath = value;
			}
		}

		#endregion

		#region Private Methods

		private void UpdateOptions()
		{
			// Only these three values move from the UI model to Options.
			Options.OnlyVisible = m_ParasolidOptions.OnlyVisible;
			Options.SolidsAsFaces = m_ParasolidOptions.SolidsAsFaces;
			Options.Tessellation = m_ParasolidOptions.Tessellation;
		}

		private ParasolidOptionsModel GetOptionModelWithData(string filePath)
		{
			return new ParasolidOptionsModel(filePath, this);
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class processes the change first, and then Options is refreshed.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Parasolid Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public ParasolidExportModel(string filePath)
			: base(filePath, new ParasolidOptions())
		{
			// The field must be assigned before UpdateOptions, which dereferences it.
			m_ParasolidOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_ParasolidOptions;
			UpdateOptions();
		}

		#endregion

	}
}
