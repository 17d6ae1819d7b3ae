using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class CADSubAssemblyRootItemModel
    {
        /// <summary>The items under the root, each parent before its children.</summary>
        public IEnumerable<AssemblyItemModel> SortedAssemblyItemModels => GetAllAssemblyItems().OrderBy(item => item.Level);
    }
}
