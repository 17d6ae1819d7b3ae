namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    /// <summary>Writes <paramref name="value"/> into an item's per-view state (and may change the value it stores).</summary>
    public delegate void SetAssemblyItemStateSetterDelegate<T>(ref AssemblyItemState assemblyItemState, ref T value);

    /// <summary>Writes <paramref name="value"/> into the segment style that shows an item's state in one view.</summary>
    public delegate void SetStyleDelegate<T>(SegmentStateStyle segmentStateStyle, T value);
}
