// The viewer's section profile dialog asks the export model for its save path (GetExportSavePath).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Viewer")]
