/*
 * Adapts the shared 3D PDF export model for the UI. The constructor builds a UI options model from
 * the file path and this export model, registers it as OptionsModel, and copies its values into
 * the base class's Options object. Each later UpdateOptionModel call lets the base class handle
 * the change first and then recopies every value, so Options keeps following the UI model.
 * SaveFilePath has no storage of its own and reads and writes through to the UI options model. The
 * display name comes from an application resource.
 */
using System;
using System.Windows;
using System.Drawing;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Export;

namespace SpinFire.UI.Graphics.Models.Export
{
	/// <summary>
	/// PDF3DExportModel
	/// Contains all the settings regarding 3D PDF file export option.
	/// </summary>
	public class PDF3DExportModel : SpinFire.Graphics.Models.Export.PDF3DExportModel
	{
		/// <summary>
		/// This UI-side options model is the source for every value that UpdateOptions copies and
		/// for SaveFilePath.
		/// </summary>
		readonly PDF3DOptionsModel m_PDF3DOptions;

		#region Public Properties

		public override string SaveFilePath
		{
			get
			{
				return m_PDF3DOptions.SaveFilePath;
			}
			set
			{
				m_PDF3DOptions.SaveFilePath = value;
			}
		}

		#endregion

		#region Private Methods

		private void UpdateOptions()
		{
			// The UI enum value is converted to the IO enum by member name, so the two enums must
			// share names. A name that PDF3DAnnotationFormat lacks makes Enum.Parse throw
			// ArgumentException.
			Options.AnnotationFormat = (PDF3DAnnotationFormat)Enum.Parse(typeof(PDF3DAnnotationFormat), m_PDF3DOptions.AnnotationFormat.ToString());
			Options.AttributeRemoval = m_PDF3DOptions.PRCAttributeRemoval;
			Options.Author = m_PDF3DOptions.Author;
			Options.BRepCompression = m_PDF3DOptions.PRCBRepCompression;
			Options.BRepRemoval = m_PDF3DOptions.PRCBRepRemoval;
			// The System.Drawing color is rebuilt one channel at a time from the A, R, G and B
			// values of the UI color.
			Options.BackgroundColor = Color.FromArgb(m_PDF3DOptions.BackgroundColor.A, m_PDF3DOptions.BackgroundColor.R, m_PDF3DOptions.BackgroundColor.G, m_PDF3DOptions.BackgroundColor.B);
			// A value outside 0–255 makes Convert.ToByte throw OverflowException.
			Options.Compression = Convert.ToByte(m_PDF3DOptions.Compression);
			Options.Interactivity = m_PDF3DOptions.Interactivity;
			Options.Lighting = m_PDF3DOptions.Lighting;
			Options.ModelTreeVisibility = m_PDF3DOptions.ModelTreeVisibility;
			Options.OnlyVisible = m_PDF3DOptions.OnlyVisible;
			Options.Orientation = m_PDF3DOptions.Orientation;
			Options.Owner = m_PDF3DOptions.Owner;
			Options.PMIHighlightSurfaces = m_PDF3DOptions.PMIHighlightSurfaces;
			Options.PMIMetadata = m_PDF3DOptions.PMIMetadata;
			Options.PageFormat = m_PDF3DOptions.PageFormat;
			Options.Rendering = m_PDF3DOptions.Rendering;
			Options.Subject = m_PDF3DOptions.Subject;
			Options.TessellationCompression = m_PDF3DOptions.PRCTessellationCompression;
			Options.Title = m_PDF3DOptions.Title;
			Options.ToolbarVisibility = m_PDF3DOptions.ToolbarVisibility;
			Options.TransparentBackground = m_PDF3DOptions.TransparentBackground;
			Options.User = m_PDF3DOptions.User;
			Options.Version = m_PDF3DOptions.Version;
			// The list is cleared first, so repeated calls replace the permissions instead of
			// appending duplicates.
			Options.Permissions.Clear();
			foreach (PDF3DPermissionsOptionModel.PermissionsType permission in m_PDF3DOptions.Permissions)
			{
				// Each permission is mapped by name, as with the annotation format. An unmatched
				// name throws during the loop and leaves the list partly filled.
				Options.Permissions.Add((PDF3DPermission)Enum.Parse(typeof(PDF3DPermission), permission.ToString()));
			}
		}

		private PDF3DOptionsModel GetOptionModelWithData(string filePath)
		{
			// This export model is passed along with the path.
			return new PDF3DOptionsModel(filePath, this);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// PDF3DExportModel Constructor called with the file path
		/// </summary>
		/// <param name="filePath">File path</param>
		public PDF3DExportModel(string filePath)
			: base(filePath, new PDF3DOptions())
		{
			// The field must be set before UpdateOptions, which reads it.
			m_PDF3DOptions = GetOptionModelWithData(filePath);
			OptionsModel = m_PDF3DOptions;
			UpdateOptions();
			// TryFindResource returns null for a missing key, and calling ToString on that result
			// then throws.
			DisplayName = Application.Current.TryFindResource("PDF3DDisplayName").ToString();
		}

		#endregion

		#region Public Methods

		public override void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// The base class handles the change before the values are recopied into Options.
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions();
		}

		#endregion
	}
}
