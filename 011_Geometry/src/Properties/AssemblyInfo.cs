using System.Runtime.CompilerServices;

// The geometry algorithms are internal; the tests reach them directly.
[assembly: InternalsVisibleTo("SpinFire.Tests")]
