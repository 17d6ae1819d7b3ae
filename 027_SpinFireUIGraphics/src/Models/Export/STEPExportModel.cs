/*
 * Adapts the shared STEP export model for the UI. The constructor creates a STEP options model
 * from the file path and this export model, sets it as OptionsModel, and copies nine settings into
 * Options. Each UpdateOptionModel call runs the base handling and then repeats the copy.
 * SaveFilePath reads and writes through to the options model.
 */
using System;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// STEPExportModel
	/// Contains all the settings regarding STEP file export option.
	/// </summary>
	public class STEPExportModel : SpinFire.Graphics.Models.Export.STEPExportModel
	{
		readonly STEPOptionsModel m_STEPOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_STEPOptions.SaveFilePath;
			}
			set
			{
				m_STEPOptions.SaveFilePath = value;
			}
		}
		
		#endregion
	
		#region Private Methods

		private void UpdateOptions()
		{
			Options.AnalyticsAsNURBS = m_STEPOptions.AnalyticsAsNURBS;
			Options.Attributes = m_STEPOptions.Attributes;
			Options.Curves = m_STEPOptions.Curves;
			Options.FacetedAsWireframe = m_STEPOptions.FacetedAsWireframe;
			// The UI format value is converted to STEPFormat by member name, so both enums need
			// matching names. An unknown name makes Enum.Parse throw ArgumentException before PMI
			// and the settings after it are copied.
			Options.Format = (STEPFormat)Enum.Parse(typeof(STEPFormat), m_STEPOptions.Format.ToString());
			Options.NameShortening = m_STEPOptions.NameShortening;
			Options.OnlyVisible = m_STEPOptions.OnlyVisible;
			Options.PMI = m_STEPOptions.PMI;
			Options.PMIAsTessellated = m_STEPOptions.PMIAsTessellated;
		}

		private STEPOptionsModel GetOptionModelWithData(string filePath)
		{
			return new STEPOptionsModel(filePath, this);
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class handles the change first, and then Options is recopied.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion

		#region Constructors

		/// <summary>
		/// STEP Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public STEPExportModel(string filePath)
			: base(filePath, new STEPOptions())
		{
			// The field must be set before UpdateOptions reads it.
			m_STEPOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_STEPOptions;
			UpdateOptions();
		}

		#endregion
	}
}
