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
