// The viewer's export dialogs ask the export models for a save path (ExportDataTableBaseModel.GetExportSavePath).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Viewer")]
