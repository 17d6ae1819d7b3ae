/*
 * Lists the comparison operators a coloring rule can apply, both numeric and text.
 */
namespace SpinFire.IO.Data.Analysis.RuleBasedColoring
{
    public enum CompareFunctionType
    {
        Equal, NotEqual, LessThan, LessOrEqual, GreaterOrEqual, GreaterThan,
        StartsWith, EndsWith, Contains, Like, NotContains
    }
}
