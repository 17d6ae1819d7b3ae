/*
 * Holds the outcome of a query, which is an index array, points, facets and an optional distance.
 * Dispose empties the lists and drops all three references.
 */
using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

class QueryResult : IDisposable {
    private bool _disposed;
    private readonly int _capacity;
    private int[] _indices;
    private List<Point3D> _points;
    private List<IndexedFace> _facets;
    private double? _distance;

    public int Capacity2 {
        get { return _capacity; }
    }

    public int[] Indices {
        get { return _indices; }
        private set { _indices = value; }
    }

    public List<Point3D> Points {
        get { return _points; }
        set { _points = value; }
    }

    public List<IndexedFace> Facets {
        get { return _facets; }
        set { _facets = value; }
    }

    public double? Distance {
        get { return _distance; }
        set { _distance = value; }
    }

    /// <summary>
    /// The constructor stores the lists by reference, so clearing them here also empties the lists
    /// the caller passed in.
    /// </summary>
    private void ClearLists() {
        Facets?.Clear();
        Facets = null;
        Points?.Clear();
        Points = null;
        Indices = null;
    }

    /// <summary>
    /// The _disposed flag makes repeated calls do nothing; only the disposing path releases the
    /// lists.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
        if (_disposed)
            return;
        if (disposing) {
            ClearLists();
        }
        _disposed = true;
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Distance is not set here and stays null until it is assigned.
    /// </summary>
    public QueryResult(int capacity, int[] indices, List<Point3D> points, List<IndexedFace> facets) {
        _capacity = capacity;
        Points = points;
        Indices = indices;
        Facets = facets;
    }
}
