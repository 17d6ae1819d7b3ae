/// <summary>
/// Access kinds whose values 1, 2 and 4 occupy separate bits, while None is zero.
/// </summary>
internal enum AccessFlags
{
    None,
    Read,
    Write,
    Execute = 4,
}
