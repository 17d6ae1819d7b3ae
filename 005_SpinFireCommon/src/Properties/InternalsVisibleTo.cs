// The tests reach the internal settings-file helpers (ConfigurationExtensions).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.Tests")]
