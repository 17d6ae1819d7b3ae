/*
 * Says whether a rule reads a CAD property or a physical property.
 */
namespace SpinFire.IO.Data.Analysis.RuleBasedColoring
{
    public enum RulePropertyType { CAD, Physical }
}
