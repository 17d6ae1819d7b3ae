// The scene builder and drawing-tree types are internal; the tests build scenes through them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Tiff")]
