using System.Linq;
using SpinFire.Graphics.Models.Options;
using Xunit;

namespace SpinFire.Tests.Common
{
    // An import or export option model reads its value from its settings class under the name of
    // the IO options property it fills (ImportExportModel.UpdateOptions and GetSettings join them
    // by that name); a name the settings class lacks reads as null, and the enum and typed options
    // then throw where the model is built (both programs' start, every export, the Convert).
    public class OptionSettingsTests
    {
        // Options built not stored (the hardcopy's and image's size is the view's, the 3D PDF's
        // permissions start empty for each export), and the 3MF
        // tessellation, which no option model reads.
        static readonly string[] NeverStored =
        {
            "ExportHardcopySettings.KeepAspectRatio", "ExportHardcopySettings.SizeType", "ExportHardcopySettings.Units",
            "ExportPDF3DSettings.Permissions", "ExportImageSettings.Width", "ExportImageSettings.Height", "ExportImageSettings.KeepAspectRatio",
            "ImportThreeMFSettings.TessellationChordLimitType", "ImportThreeMFSettings.TessellationLevel",
            "ImportThreeMFSettings.TessellationChordHeightLimit", "ImportThreeMFSettings.TessellationAngleTolerance",
            "ImportThreeMFSettings.AccurateTessellation", "ImportThreeMFSettings.TessellationChordHeightRatio",
        };

        [Fact]
        public void EachImportAndExportOptionHasItsSetting()
        {
            var common = typeof(SpinFire.Common.Properties.ImportPDFSettings).Assembly;
            var missing =
                from options in typeof(SpinFire.IO.Options.Import.PDFOptions).Assembly.GetTypes()
                where options.Name.EndsWith("Options")
                let direction = options.Namespace.Substring(options.Namespace.LastIndexOf('.') + 1)
                let settings = common.GetType($"SpinFire.Common.Properties.{direction}{options.Name.Replace("Options", "Settings")}", false, true)
                where settings != null
                from property in options.GetProperties()
                where settings.GetProperty(property.Name) == null
                select $"{settings.Name}.{property.Name}";

            Assert.Empty(missing.Except(NeverStored));
        }

        // Every batch conversion (AllConvertSettingsViewModel) writes a stored SaveDirectory option
        // into the settings of each export model that ConversionsViewModel.CreateConvertViewModel builds.
        [Fact]
        public void EachConversionExportSettingsHoldsSaveDirectory()
        {
            var common = typeof(SpinFire.Common.Properties.ImportPDFSettings).Assembly;
            var missing =
                from format in "Pellenix AutoCAD PDF3D 3MF ACIS FBX GlTF HSF HTML IGES JT Parasolid PRC STEP STL U3D VRML OBJ".Split(' ')
                let settings = common.GetType($"SpinFire.Common.Properties.Export{format}Settings", true)
                where settings.GetProperty("SaveDirectory") == null
                select settings.Name;

            Assert.Empty(missing);
        }

        // One checkbox stands for the same option of several importers: a pending change of one
        // of them makes it mixed.
        [Fact]
        public void AnAggregateOptionFollowsAPendingChangeOfOneSource()
        {
            var first = new BoolOptionModel(null, "HidePMIOnLoad", false, true);
            var second = new BoolOptionModel(null, "HidePMIOnLoad", false, true);
            var aggregate = new AggregateBoolOptionModel(first);
            aggregate.AddSourceOption(second);

            second.NewValue = false;

            Assert.Null(aggregate.AggregateValue);
        }

        // A numeric choice option (the viewer's depth peeling layers) reads back the values an
        // import preset saved as text, and applying the picked item sets the option to its number.
        [Fact]
        public void ANumericChoiceOptionReadsSavedValuesAndAppliesThePickedItem()
        {
            var option = new SpinFire.Graphics.Models.Options.EnumOptionModel<uint>(null, "DepthPeelingLayers", new System.Collections.Generic.List<uint> { 2, 4, 8 }, isStored: false);

            option.CopyValues(new SpinFire.Common.Models.OptionModelData("4", "8", "2", "DepthPeelingLayers"));
            Assert.Equal(4u, option.Value);

            option.UpdateValue();
            Assert.Equal(8u, option.Value);
        }
    }
}
