using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class AssemblyItemModel
    {
        /// <summary>
        /// Adds the items a bounding box surrounds to the geometry data of the named view: each is shown
        /// there when <paramref name="showItems"/> is set (its other values stay), and the states are
        /// committed when <paramref name="commitChanges"/> is set.
        /// </summary>
        public static void AddBoundingBoxToGeometryData(BoundingBoxModel boundingBoxModel, string viewName, GeometryData geometryData, bool showItems, bool commitChanges)
        {
            var assemblyItemStates = new RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState>();
            foreach (var assemblyItemModel in boundingBoxModel.Items)
                assemblyItemStates[assemblyItemModel] = new AssemblyItemState();

            geometryData.AddGeometryData(assemblyItemStates, showItems);
            if (commitChanges)
                geometryData.CommitChanges();
        }
    }
}
