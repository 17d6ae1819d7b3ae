/*
 * Chooses whether a rule compares against a literal value or against another property.
 */
namespace SpinFire.IO.Data.Analysis.RuleBasedColoring
{
    public enum CompareArgument { Value, OtherProperty }
}
