[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Tests")]
