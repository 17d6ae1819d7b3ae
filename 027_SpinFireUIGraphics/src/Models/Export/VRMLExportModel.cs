/*
 * Adapts the shared VRML export model for the UI. The constructor builds a VRML options model from
 * the file path and this export model, registers it as OptionsModel, and copies its only mapped
 * setting, OnlyVisible, into Options. That copy repeats after each UpdateOptionModel call.
 * SaveFilePath reads and writes through to the options model.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// VRMLExportModel
	/// Contains all the settings regarding VRML file export option.
	/// </summary>
	public class VRMLExportModel : SpinFire.Graphics.Models.Export.VRMLExportModel
	{
		readonly VRMLOptionsModel m_VRMLOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_VRMLOptions.SaveFilePath;
			}
			set
			{
				m_VRMLOptions.SaveFilePath = value;
			}
		}

		#endregion

		#region Private Methods

		private void UpdateOptions()
		{
			// This is the only value moved from the UI model into Options.
			Options.OnlyVisible = m_VRMLOptions.OnlyVisible;
		}

		private VRMLOptionsModel GetOptionModelWithData(string filePath)
		{
			return new VRMLOptionsModel(filePath, this);
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class handles the change before the value is recopied.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// VRML Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public VRMLExportModel(string filePath)
			: base(filePath, new VRMLOptions())
		{
			// The field must be assigned before UpdateOptions, which reads it.
			m_VRMLOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_VRMLOptions;
			UpdateOptions();
		}

		#endregion
	}
}
