/*
 * Adapts the shared U3D export model for the UI. The constructor creates a U3D options model from
 * the file path and this export model, sets it as OptionsModel, and copies compression, visibility
 * and version into Options. The copy runs again after the base class handles each
 * UpdateOptionModel call. SaveFilePath reads and writes through to the options model.
 */
using System;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// U3DExportModel
	/// Contains all the settings regarding U3D file export option.
	/// </summary>
	public class U3DExportModel : SpinFire.Graphics.Models.Export.U3DExportModel
	{
		readonly U3DOptionsModel m_U3DOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_U3DOptions.SaveFilePath;
			}
			set
			{
				m_U3DOptions.SaveFilePath = value;
			}
		}
		
		#endregion
		
		#region Private Methods

		private void UpdateOptions()
		{
			// A value outside 0–255 makes Convert.ToByte throw OverflowException before
			// OnlyVisible and Version are copied.
			Options.Compression = Convert.ToByte(m_U3DOptions.Compression);
			Options.OnlyVisible = m_U3DOptions.OnlyVisible;
			Options.Version = m_U3DOptions.Version;
		}

		private U3DOptionsModel GetOptionModelWithData(string filePath)
		{
			return new U3DOptionsModel(filePath, this);
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class handles the change before Options is refreshed.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// U3D Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public U3DExportModel(string filePath)
			: base(filePath, new U3DOptions())
		{
			// The field must be assigned before UpdateOptions reads it.
			m_U3DOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_U3DOptions;
			UpdateOptions();
		}

		#endregion
	}
}
