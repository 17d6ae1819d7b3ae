using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>Queries over several assembly items.</summary>
    public static class AssemblyItemModelUtilities
    {
        /// <summary>True when the item is one of the items or lies under one of them.</summary>
        public static bool IsDescendantOfAnyItemModel(AssemblyItemModel assemblyItemModel, List<AssemblyItemModel> assemblyItemModels) =>
            assemblyItemModel != null && assemblyItemModels.Any(assemblyItemModel.IsThisOrDescendantOf);
    }
}
