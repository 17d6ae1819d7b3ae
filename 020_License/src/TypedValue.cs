/// <summary>
/// Pairs an untyped payload with a ValueKind tag; by default Kind is None and Payload is null.
/// </summary>
internal struct TypedValue
{
    public ValueKind Kind;
    public object Payload;
}
