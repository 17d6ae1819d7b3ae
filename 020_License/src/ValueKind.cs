/// <summary>
/// Tags for TypedValue.Kind, where None is zero and so the Kind of a default TypedValue.
/// </summary>
internal enum ValueKind
{
    None,
    First,
    Second,
    Third,
}
