// The options pages open the pricing and licence activation help pages that ApplicationProperties holds.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpinFire.UI.Options")]
