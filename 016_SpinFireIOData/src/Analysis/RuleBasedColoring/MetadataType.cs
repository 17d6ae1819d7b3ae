/*
 * Names the data types a compared metadata value can be read as.
 */
namespace SpinFire.IO.Data.Analysis.RuleBasedColoring
{
    public enum MetadataType { Integer, UnsignedInteger, Double, String, DateTime, Boolean }
}
