// UI.Graphics overrides the import models' internal option hook (UpdateImportExportOptions) and sets internal option members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.UI.Graphics")]
