using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class AssemblyItemModel
    {
        /// <summary>
        /// The shells of the items as one shell, each moved by its item's net modelling matrix, so
        /// the copy carries no matrices of its own.
        /// </summary>
        public static ShellData CopyPolygonalItemsWithoutSubnetMatrices(AssemblyItemModel[] assemblyItemModels, bool skipHiddenItems)
        {
            var pointLists = new List<Point[]>();
            var faceLists = new List<int[]>();
            foreach (var assemblyItemModel in assemblyItemModels)
            {
                assemblyItemModel.CreateAggregateShell(out var points, out var faces, skipHiddenItems);
                pointLists.Add(points);
                faceLists.Add(faces);
            }

            ShellUtilities.AggregateFaceAndPointLists(faceLists.ToArray(), pointLists.ToArray(), out var allPoints, out var allFaces);
            return new ShellData(allPoints, allFaces);
        }

        /// <summary>The axis aligned box (least and greatest corner) of the item as the view shows it; isValid is false when it has no bounds.</summary>
        public Point[] GetAxisAlignedBoundingBox(out bool isValid, Graphics3DView graphics3DView)
        {
            var boundingBox = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            isValid = GetBounds(ref boundingBox, graphics3DView);
            return boundingBox;
        }
    }
}
