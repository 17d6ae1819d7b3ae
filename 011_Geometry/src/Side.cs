/// <summary>
/// Two sides, Left = 0 and Right = 1.
/// </summary>
internal enum Side {
    Left = 0,
    Right = 1,
}
