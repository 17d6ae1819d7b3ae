// The options pages read the import model's preset tables and stored performance mode.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.UI.Options")]
