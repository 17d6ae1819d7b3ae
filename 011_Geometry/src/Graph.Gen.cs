/*
 * Keeps a map from each integer vertex to its set of neighbours and answers path, reachability,
 * component and chain queries over it. AddEdge stores two opposite arcs, AddArc stores one, and
 * every query reads through Neighbors, which gives an empty set for a vertex with no entry.
 * ConnectedComponents calls ReachableFrom, which drives the depth-first CollectReachable.
 * ShortestPathTree returns predecessor links that FollowChain can walk back to a source.
 */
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
    // Yields start and then recurses on links[start]; the walk ends only when start has no entry
    // or maps to null. With links {3→2, 2→1, 1→null}, starting at 3 yields 3, 2, 1.
    yield return start;
    int? next = links.ContainsKey( start ) ? links[start] : new int?();
    if ( !next.HasValue )
      yield break;
    foreach ( int vertex in FollowChain( next.Value, links ) )
      yield return vertex;
  }

  private void CollectReachable( int vertex, HashSet<int> exclude, ref HashSet<int> reached )
  {
    // The reached check stops the recursion on two-way arcs and loops, and excluded vertices are
    // never entered or passed through.
    if ( exclude != null && exclude.Contains( vertex ) || reached.Contains( vertex ) )
      return;
    reached.Add( vertex );
    foreach ( int neighbor in this.Neighbors( vertex ) )
      this.CollectReachable( neighbor, exclude, ref reached );
  }

  public Dictionary<int, int?> ShortestPathTree(
    IEnumerable<int> sources,
    out Dictionary<int, double?> distances,
    HashSet<int> excluded = null,
    Func<int, int, double> weight = null )
  {
    Dictionary<int, double?> distance = new Dictionary<int, double?>();
    // Without a weight, every arc costs 1, so distances are hop counts.
    weight = weight ?? ( ( x, y ) => 1.0 );
    HashSet<int> sourceSet = sources as HashSet<int> ?? new HashSet<int>( sources );
    Dictionary<int, int?> previous = new Dictionary<int, int?>();
    // Excluded vertices are never picked or relaxed, but they still get entries in previous and
    // distance below.
    HashSet<int> unvisited = new HashSet<int>( this.adjacency.Keys );
    if ( excluded != null )
    {
      foreach ( int vertex in excluded )
        unvisited.Remove( vertex );
    }

    foreach ( int vertex in this.adjacency.Keys )
    {
      // A null distance means not reached yet; only sources start at 0.
      double? start = sourceSet.Contains( vertex ) ? new double?( 0.0 ) : new double?();
      previous.Add( vertex, new int?() );
      distance[vertex] = start;
    }

    while ( unvisited.Count != 0 )
    {
      // Each round scans the unvisited vertices that have a distance for the smallest one. If none
      // has a distance, the rest are unreachable and the loop stops.
      List<int> reached = unvisited.Where( x => distance[x].HasValue ).ToList();
      if ( reached.Count <= 0 )
        break;
      double nearestDistance;
      int nearest = ArgMinMax.ArgMin<int, double>( reached, x => distance[x].Value, out nearestDistance );
      foreach ( int neighbor in this.Neighbors( nearest ).Where( new Func<int, bool>( unvisited.Contains ) ) )
      {
        double candidate = nearestDistance + weight( nearest, neighbor );
        double? current = distance[neighbor];
        // Only a strictly shorter candidate replaces a distance, so on a tie the earlier
        // predecessor is kept.
        if ( current.HasValue && !( candidate < current.Value ) )
          continue;

        distance[neighbor] = new double?( candidate );
        previous[neighbor] = new int?( nearest );
      }

      unvisited.Remove( nearest );
    }

    // previous holds null for sources and unreached vertices, so FollowChain(v, previous) gives
    // the path from v back to its source.
    distances = distance;
    return previous;
  }

  public Graph Subgraph( HashSet<int> vertices )
  {
    Dictionary<int, HashSet<int>> subgraphAdjacency = new Dictionary<int, HashSet<int>>();
    // Neighbours outside vertices are dropped, and a requested vertex missing from this graph gets
    // an empty set.
    foreach ( int key in vertices )
      subgraphAdjacency[key] = new HashSet<int>( this.Neighbors( key ).Where<int>( new Func<int, bool>( vertices.Contains ) ) );

    return new Graph( subgraphAdjacency );
  }

  public IEnumerable<HashSet<int>> ConnectedComponents( HashSet<int> exclude = null )
  {
    HashSet<int> remaining = new HashSet<int>( this.adjacency.Keys );
    if ( exclude != null )
    {
      foreach ( int vertex in exclude )
        remaining.Remove( vertex );
    }

    // Seeding visited with exclude keeps ReachableFrom out of excluded vertices. The method is an
    // iterator, so each component is computed only when it is enumerated.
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
    // walked records each traced vertex pair in both directions, so every edge is used by at most
    // one chain.
    Dictionary<int, List<int>> walked = this.adjacency.ToDictionary<KeyValuePair<int, HashSet<int>>, int, List<int>>( p => p.Key, p => new List<int>() );
    Action<int, int> markWalked = ( a, b ) =>
    {
      walked[a].Add( b );
      walked[b].Add( a );
    };
    Func<int, int, bool> isWalked = ( a, b ) => walked[a].Contains( b );
    Action<int, int, List<int>> extendChain = null;
    extendChain = ( a, b, c ) =>
    {
      int previous = a;
      // Extension stops when the chain returns to its first vertex or when b has other than
      // exactly one neighbour besides the previous one. Take(2) is enough to tell one from
      // several.
      if ( c.Count == 0 || b != c[0] )
      {
        int[] onward = this.Neighbors( b ).Where( x => x != previous ).Take( 2 ).ToArray();
        if ( onward.Length == 1 )
        {
          int next = onward[0];
          c.Add( next );
          markWalked( b, next );
          extendChain( b, next, c );
        }
      }
    };
    Func<int, int, List<int>> traceChain = ( a, b ) =>
    {
      if ( isWalked( a, b ) )
        return null;
      markWalked( a, b );
      List<int> chain = new List<int>() { b };
      // The walk runs backward from a, away from b, and the seed b is then dropped. The rest is
      // reversed, a and b are appended, and the walk runs forward from b. On triangle 1-2-3,
      // tracing (1,2) gives [3,2], then [2,3], then [2,3,1,2], so a closed loop repeats its first
      // vertex.
      extendChain( b, a, chain );
      chain.RemoveAt( 0 );
      chain.Reverse();
      chain.Add( a );
      chain.Add( b );
      extendChain( a, b, chain );
      return chain;
    };
    List<List<int>> listOfCycles = new List<List<int>>();
    foreach ( int vertex in this.adjacency.Keys )
    {
      foreach ( int neighbor in this.Neighbors( vertex ) )
      {
        List<int> cycle = traceChain( vertex, neighbor );
        if ( cycle != null )
          listOfCycles.Add( cycle );
      }
    }

    return listOfCycles;
  }

  public HashSet<int> ReachableFrom( int start, HashSet<int> exclude = null ) => this.ReachableFromAll( ( new int[1] { start } ).AsEnumerable<int>(), exclude );

  public HashSet<int> ReachableFromAll( IEnumerable<int> starts, HashSet<int> exclude = null )
  {
    HashSet<int> reached = new HashSet<int>();
    foreach ( int start in starts )
      this.CollectReachable( start, exclude, ref reached );
    return reached;
  }

  /// <summary>
  /// The stored set itself is returned, so changing it changes the graph. The empty set for a
  /// missing vertex is not stored.
  /// </summary>
  public HashSet<int> Neighbors( int vertex ) => this.adjacency.TryGetValue( vertex, out HashSet<int> neighbors ) ? neighbors : new HashSet<int>();

  public void AddVertex( int vertex )
  {
    if ( this.adjacency.ContainsKey( vertex ) )
      return;
    this.adjacency.Add( vertex, new HashSet<int>() );
  }

  public void RemoveVertex( int vertex )
  {
    // Only vertices listed as neighbours of vertex lose their back-arcs, so one-way arcs pointing
    // into vertex are left in place. This throws if vertex is absent.
    foreach ( int neighbor in this.adjacency[vertex] )
      this.adjacency[neighbor].Remove( vertex );
    this.adjacency.Remove( vertex );
  }

  public void RemoveEdge( int first, int second )
  {
    HashSet<int> neighbors;
    // Missing vertices are ignored, and both directions are removed.
    if ( this.adjacency.TryGetValue( first, out neighbors ) )
      neighbors.Remove( second );
    if ( !this.adjacency.TryGetValue( second, out neighbors ) )
      return;
    neighbors.Remove( first );
  }

  public void AddEdge( int first, int second )
  {
    // AddArc creates either endpoint if it has no entry.
    this.AddArc( first, second );
    this.AddArc( second, first );
  }

  /// <summary>
  /// Adds only the arc from source to target. If target has no entry, it is not made a vertex.
  /// </summary>
  public void AddArc( int source, int target )
  {
    HashSet<int> neighbors;
    if ( this.adjacency.TryGetValue( source, out neighbors ) )
      neighbors.Add( target );
    else
      this.adjacency.Add( source, new HashSet<int>(){ target } );
  }

  public Graph( Dictionary<int, HashSet<int>> adjacency )
  {
    // The dictionary is kept by reference, so edits made through the caller's copy or this graph
    // show up in both.
    this.adjacency = adjacency;
  }

  public Graph( )
  {
    this.adjacency = new Dictionary<int, HashSet<int>>();
  }
}
