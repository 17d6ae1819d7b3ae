// The main program opens the help pages that Common keeps internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire")]
