internal interface IArea {
    double Area();
}

internal interface IPointHolder<out T> : IPointProvider<T> {
    T Center { get; }
}

internal interface INormalHolder<out T> : INormalProvider<T> {
    T Normal { get; }
}

internal interface IPointProvider<out T> {
    T ComputeCenter();
}

/// <summary>
/// Covariant, so a source of a derived type can stand in for a source of its base type.
/// </summary>
internal interface IValueSource<out T> {
    T Evaluate();
}

internal interface INormalProvider<out T> {
    T ComputeNormal();
}

internal interface IMeasurable {
    double Measure();
}

/// <summary>
/// Marks shapes that hand out (source) or take (sink) a direction or a position. The shapes
/// name these roles; no member of them is called.
/// </summary>
internal interface IVectorSource<out T> {
}

internal interface IVectorSink<in T> {
}

internal interface IPointSource<out T> {
}

internal interface IPointSink<in T> {
}
