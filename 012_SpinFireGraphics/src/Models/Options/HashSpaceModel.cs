/*
 * Buckets elements by spatial cell so that elements near a point can be found without scanning all
 * of them. Add turns the point into a GridPoint3d at the stored granularity and appends the
 * element to that cell's list. GetNeighborhoodElements gathers the elements of the cells that
 * GetNeighborPoints returns for the query point's cell.
 */
using System.Collections.Generic;
using HPS;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;
using Vector = System.Windows.Vector;

namespace SpinFire.Graphics.Models.Options
{
    public class HashSpaceModel<T>
    {
        private readonly float _granularity;
        private readonly Dictionary<GridPoint3d, List<T>> _grid;

        public void Add(Point point, T element)
        {
            var p = point.ToPoint3D();
            var gp = new GridPoint3d(ref p, _granularity);
            // The first element in a cell creates that cell's list, and later ones append to it.
            // Adding the same element twice stores it twice.
            if (!_grid.TryGetValue(gp, out var elements))
                _grid[gp] = new List<T> { element };
            else
                elements.Add(element);
        }

        public List<T> GetNeighborhoodElements(Point point)
        {
            var elements = new List<T>();

            var p = point.ToPoint3D();
            var gp = new GridPoint3d(ref p, _granularity);
            foreach (var neighborGridPoint in gp.GetNeighborPoints())
            {
                if (_grid.TryGetValue(neighborGridPoint, out var elementsInCell))
                    elements.AddRange(elementsInCell);
            }

            // This is a new list on each call, and it is empty when no neighboring cell holds
            // anything.
            return elements;
        }

        public HashSpaceModel(float granularity)
        {
            _grid = new Dictionary<GridPoint3d, List<T>>();
            _granularity = granularity;
        }
    }
}
