/*
 * Opens a save-file dialog seeded from the current path and the model's filter settings, and
 * stores the chosen path in long-path form.
 */
using System.Windows;
using SpinFire.Controls.Utilities;
using SpinFire.UI.Graphics.Models.Options;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.Controls.FileFolderPicker;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class SaveFilePathOptionViewModel : PathOptionViewModel
	{
		public override void ShowDialog()
		{
			// The constructor only accepts a SaveFilePathOptionModel, so this cast matches what
			// the base class was given.
			var saveFilePathOptionModel = ((SaveFilePathOptionModel)OptionModel);
			var fileData = IOUtilities.GetInitialValues(this.Value.ToString());
			string fileName = fileData.FileName;
			string directory = fileData.Directory;
			string filter = saveFilePathOptionModel.Filter;
			int filterIndex = saveFilePathOptionModel.FilterIndex;
			string selectedFile = FileFolderPicker.SaveFile( fileName, directory, null, filter, Application.Current.TryFindResource( "SelectFile" ).ToString(), filterIndex, false );
			// A null result counts as cancellation and leaves Value as it was.
			if( selectedFile != null )
			{
				// in this case we want to persist any transformation done in GetLongPathName
				Value = IOUtilities.GetLongPathName(selectedFile);
			}
		}

		public SaveFilePathOptionViewModel(SaveFilePathOptionModel saveFilePathOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel) : base(saveFilePathOptionModel, events, optionPanelViewModel)
		{
		}
	}
}
