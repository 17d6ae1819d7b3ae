[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Graphics")]
