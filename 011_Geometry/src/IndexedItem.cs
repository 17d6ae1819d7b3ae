/*
 * Pairs an item with its bounding box and the box's center, which the index uses as the item's
 * split coordinate.
 */
using SpinFire.LinearAlgebra.Primitives;

class IndexedItem<T> {
    public readonly T Value;
    public readonly Point3D Point;
    public readonly BoundingBox2 Bounds;

    public IndexedItem(T value, BoundingBox2 bounds) {
        Value = value;
        Bounds = bounds;
        Point3D center = bounds.ComputeCenter();
        Point = new Point3D(ref center);
    }
}
