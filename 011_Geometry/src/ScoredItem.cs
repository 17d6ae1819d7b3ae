/// <summary>
/// Immutable pair of an item and the distance that orders it.
/// </summary>
readonly struct ScoredItem<T> {
    public readonly double Distance;
    public readonly T Item;

    public ScoredItem(double distance, T item) {
        Distance = distance;
        Item = item;
    }
}
