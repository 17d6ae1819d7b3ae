using System.Linq;
using Xunit;

namespace SpinFire.Tests.Common
{
    // Each caller passes its looked-up text to string.Format with this many arguments; en-US's text
    // must show each of them (a missing placeholder drops the file type's name of the Open dialog,
    // the uploaded resource, the opened file...), and a text shown plain must hold none (the licence
    // dialogs' titles read "{0}").
    public class FormatTextTests
    {
        [Theory]
        [InlineData("CADFormatFiles", 1)]            // 002 MainViewModel.cs, 012 Graphics3DModel.AssemblyTree.cs, 019 BatchConvertGroupViewModel.cs
        [InlineData("CADFormatAssemblyFiles", 1)]    // 002 MainViewModel.cs
        [InlineData("ConfirmUploadResource", 2)]     // 019 CentroItemViewModel.cs
        [InlineData("ConfirmUpdateResources", 2)]    // 019 DropResourcesViewModel.cs
        [InlineData("OpenFileSuccess", 1)]           // 024 ApplicationUtilities.cs
        [InlineData("OpenFileFailed", 1)]            // 024 ApplicationUtilities.cs
        [InlineData("ExportingDocument", 1)]         // 029 ExportTableDataViewModel.cs, 012 Graphics3DModel.Data.cs
        [InlineData("SavingDocumentModel", 1)]       // 032 UnsavedFilesListViewModel.cs, 012 PellenixExportModel.cs
        [InlineData("Resetting", 1)]                 // 002 MainViewModel.Settings.cs, 028 ImportersViewModel.cs
        [InlineData("Copyright", 1)]                 // 002 AboutViewModel.cs
        [InlineData("LicenseUsageRecordFormat", 3)]  // 005 FloatingLicenseUserItemViewModel.cs
        [InlineData("LicenseLingerRecordFormat", 1)] // 005 FloatingLicenseUserItemViewModel.cs
        [InlineData("TitleItemText", 3)]             // 029 AssemblyItemViewModel.cs, DrawingItemViewModel.cs
        [InlineData("MeasurementString", 2)]         // 029 MeasurementInformationPanelContainerViewModel.cs
        [InlineData("SpinFireActivation", 0)]        // 028 ActivationViewModel.cs, ManageViewModel.cs (plain titles)
        public void EnglishTextShowsEachArgumentItsCallerFormats(string key, int argumentCount)
        {
            var arguments = Enumerable.Range(0, argumentCount).Select(i => (object)("<argument " + i + ">")).ToArray();

            var text = string.Format(EnumLabelTests.EnglishTexts()[key], arguments);

            Assert.All(arguments, argument => Assert.Contains((string)argument, text));
        }
    }
}
