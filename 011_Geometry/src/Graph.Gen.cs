using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Core.Linq;

internal class Graph
{
  private readonly Dictionary<int, HashSet<int>> adjacency;
  public IEnumerable<int> Vertices => this.adjacency.Keys;
  
  /// <summary>Given a dictionary from current node to follow, return path starting with start</summary>
  public static IEnumerable<int> FollowChain( int start, Dictionary<int, int?> links )
  {
    yield return start;
    int? next = links.ContainsKey( start ) ? links[start] : new int?();
    if ( !next.HasValue )
      yield break;
    foreach ( int vertex in FollowChain( next.Value, links ) )
      yield return vertex;
  }

  /// <summary>
  /// Excluded vertices are neither added nor walked through. The recursion can overflow the stack
  /// on very long paths.
  /// </summary>
  private void CollectReachable( int vertex, HashSet<int> exclude, ref HashSet<int> reached )
  {
    if ( exclude != null && exclude.Contains( vertex ) || reached.Contains( vertex ) )
      return;
    reached.Add( vertex );
    foreach ( int neighbor in this.Neighbors( vertex ) )
      this.CollectReachable( neighbor, exclude, ref reached );
  }

  /// <summary>
  /// Returns each vertex's predecessor on a shortest path, null for sources and unreachable
  /// vertices. Excluded vertices are never settled, but they still get a distance and predecessor
  /// when a settled neighbour relaxes them.
  /// </summary>
  public Dictionary<int, int?> ShortestPathTree(
    IEnumerable<int> sources,
    out Dictionary<int, double?> distances,
    HashSet<int> excluded = null,
    Func<int, int, double> weight = null )
  {
    Dictionary<int, double?> distance = new Dictionary<int, double?>();
    weight = weight ?? ( ( x, y ) => 1.0 );
    HashSet<int> sourceSet = sources as HashSet<int> ?? new HashSet<int>( sources );
    Dictionary<int, int?> previous = new Dictionary<int, int?>();
    HashSet<int> unvisited = new HashSet<int>( this.adjacency.Keys );
    if ( excluded != null )
    {
      foreach ( int vertex in excluded )
        unvisited.Remove( vertex );
    }

    foreach ( int vertex in this.adjacency.Keys )
    {
      double? start = sourceSet.Contains( vertex ) ? new double?( 0.0 ) : new double?();
      previous.Add( vertex, new int?() );
      distance[vertex] = start;
    }

    while ( unvisited.Count != 0 )
    {
      // Every pass scans all unvisited vertices for the nearest one, so the run is quadratic in
      // the vertex count.
      List<int> reached = unvisited.Where( x => distance[x].HasValue ).ToList();
      // No unvisited vertex has a distance, so what remains is unreachable from the sources and
      // keeps a null distance and predecessor.
      if ( reached.Count <= 0 )
        break;
      double nearestDistance;
      int nearest = ArgMinMax.ArgMin<int, double>( reached, x => distance[x].Value, out nearestDistance );
      foreach ( int neighbor in this.Neighbors( nearest ).Where( new Func<int, bool>( unvisited.Contains ) ) )
      {
        // With the default weight each hop costs 1.0, so a vertex three edges from a source gets
        // distance 3.0.
        double candidate = nearestDistance + weight( nearest, neighbor );
        double? current = distance[neighbor];
        // Only a strictly shorter distance replaces the predecessor, so on ties the first one
        // found is kept.
        if ( current.HasValue && !( candidate < current.Value ) )
          continue;

        distance[neighbor] = new double?( candidate );
        previous[neighbor] = new int?( nearest );
      }

      unvisited.Remove( nearest );
    }

    distances = distance;
    return previous;
  }

  public Graph Subgraph( HashSet<int> a )
  {
    Dictionary<int, HashSet<int>> dictionary1 = new Dictionary<int, HashSet<int>>();
    foreach ( int key in a )
      dictionary1[key] = new HashSet<int>( this.Neighbors( key ).Where<int>( new Func<int, bool>( a.Contains ) ) );

    Dictionary<int, HashSet<int>> dictionary2 = dictionary1;
    return new Graph( dictionary2 );
  }

  public IEnumerable<HashSet<int>> ConnectedComponents( HashSet<int> exclude = null )
  {
    HashSet<int> remaining = new HashSet<int>( this.adjacency.Keys );
    if ( exclude != null )
    {
      foreach ( int vertex in exclude )
        remaining.Remove( vertex );
    }

    // Vertices already placed in a component are treated as excluded, so later searches never
    // cross into them.
    HashSet<int> visited = exclude == null ? new HashSet<int>() : new HashSet<int>( exclude );
    while ( remaining.Count != 0 )
    {
      HashSet<int> component = this.ReachableFrom( remaining.First(), visited );
      foreach ( int vertex in component )
      {
        visited.Add( vertex );
        remaining.Remove( vertex );
      }

      yield return component;
    }
  }

  public List<List<int>> FindCycles()
  {
    // Each vertex gets a list of edges already walked, so a chain or cycle is traced from only one
    // of its edges.
    Dictionary<int, List<int>> dictionary = this.adjacency.ToDictionary<KeyValuePair<int, HashSet<int>>, int, List<int>>( p => p.Key, p => new List<int>() );
    Action<int, int> action = ( Action<int, int> ) ( ( a, b ) =>
    {
      dictionary[a].Add( b );
      dictionary[b].Add( a );
    } );
    Func<int, int, bool> func1 = ( Func<int, int, bool> ) ( ( a, b ) => dictionary[a].Contains( b ) );
    Action<int, int, List<int>> action1 = null;
    // Extends chain c from b, having come from a, while b has exactly one neighbour other than a.
    // It stops at a branch or a dead end, or when b is the chain's first element, which closes a
    // cycle.
    action1 = ( Action<int, int, List<int>> ) ( ( a, b, c ) =>
    {
      int previous = a;
      if ( c.Count == 0 || b != c[0] )
      {
        // Take(2) is enough to tell exactly one onward neighbour from zero or several.
        int[] array = this.Neighbors( b ).Where( x => x != previous ).Take( 2 ).ToArray();
        if ( array.Length == 1 )
        {
          int num = array[0];
          c.Add( num );
          action( b, num );
          action1( b, num, c );
        }
      }
    } );
    Func<int, int, List<int>> func2 = ( Func<int, int, List<int>> ) ( ( a, b ) =>
    {
      // Null means this edge was already covered by an earlier chain, so each chain is reported
      // once.
      if ( func1( a, b ) )
        return ( List<int> ) null;
      action( a, b );
      List<int> ints = new List<int>() { b };
      // Walks backwards from a first and then reverses, so the list runs in order through a and b
      // before growing forwards from b.
      action1( b, a, ints );
      ints.RemoveAt( 0 );
      ints.Reverse();
      ints.Add( a );
      ints.Add( b );
      action1( a, b, ints );
      return ints;
    } );
    List<List<int>> listOfCycles = new List<List<int>>();
    foreach ( int key1 in this.adjacency.Keys )
    {
      foreach ( int key2 in this.Neighbors( key1 ) )
      {
        List<int> cycle = func2( key1, key2 );
        if ( cycle != null )
          listOfCycles.Add( cycle );
      }
    }

    return listOfCycles;
  }

  public HashSet<int> ReachableFrom( int a, HashSet<int> b = null ) => this.ReachableFromAll( ( new int[1] { a } ).AsEnumerable<int>(), b );

  public HashSet<int> ReachableFromAll( IEnumerable<int> a, HashSet<int> b = null )
  {
    HashSet<int> c = new HashSet<int>();
    foreach ( int a1 in a )
      this.CollectReachable( a1, b, ref c );
    return c;
  }

  /// <summary>
  /// An unknown vertex yields a fresh empty set, so adding to it never changes the graph.
  /// </summary>
  public HashSet<int> Neighbors( int a ) => this.adjacency.TryGetValue( a, out HashSet<int> neighbors ) ? neighbors : new HashSet<int>();

  public void AddVertex( int a )
  {
    if ( this.adjacency.ContainsKey( a ) )
      return;
    this.adjacency.Add( a, new HashSet<int>() );
  }

  public void RemoveVertex( int a )
  {
    // Only vertices listed as neighbours of a lose their back-arcs, so one-way arcs pointing into
    // a are left in place. This throws if a is absent.
    foreach ( int index in this.adjacency[a] )
      this.adjacency[index].Remove( a );
    this.adjacency.Remove( a );
  }

  public void RemoveEdge( int a, int b )
  {
    HashSet<int> intSet;
    if ( this.adjacency.TryGetValue( a, out intSet ) )
      intSet.Remove( b );
    if ( !this.adjacency.TryGetValue( b, out intSet ) )
      return;
    intSet.Remove( a );
  }

  public void AddEdge( int a, int b )
  {
    this.AddArc( a, b );
    this.AddArc( b, a );
  }

  /// <summary>
  /// Adds only the arc from a to b. If b has no entry, it is not made a vertex.
  /// </summary>
  public void AddArc( int a, int b )
  {
    HashSet<int> intSet;
    if ( this.adjacency.TryGetValue( a, out intSet ) )
      intSet.Add( b );
    else
      this.adjacency.Add( a, new HashSet<int>(){ b } );
  }

  public Graph( Dictionary<int, HashSet<int>> a )
  {
    this.adjacency = a;
  }

  public Graph( )
  {
    this.adjacency = new Dictionary<int, HashSet<int>>();
  }
}
