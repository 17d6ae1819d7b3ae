using System.Linq;
using System.Windows;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyBranchItemModel
    {
        /// <summary>The file of the subassembly the branch refers to (null when it refers to none).</summary>
        public string FilePath => GetFileName();

        /// <summary>The file the subassembly loaded under the branch came from; null while none is loaded.</summary>
        public string FilePathOfLoadedCADModel => Children.OfType<SubassemblyItemModel>().FirstOrDefault()?.GetFileName();

        /// <summary>The Exchange CAD model that holds the branch.</summary>
        public HPS.Exchange.CADModel AggregateCADModel => CADModelItemModel?.CADModel;

        /// <summary>The Exchange product occurrence of the branch (null for a branch without a component).</summary>
        public HPS.Exchange.ProductOccurrence Occurrence => Component == null ? null : new HPS.Exchange.ProductOccurrence(Component);

        /// <summary>The occurrence names from below the top product occurrence down to this branch.</summary>
        public string[] GetPathFromTopLevelProductOccurrenceItemModel() =>
            GetParentsUntilSelf<ProductOccurrenceItemModel>().Skip(1)
                .Select(item => HPS.Exchange.Entity.GetName(item.GetExchangeEntity(), out var name) ? name : item.Name).ToArray();

        /// <summary>
        /// True when the branch refers to a subassembly file that is not loaded; gives the file, its name and
        /// the message telling that the reference is unresolved.
        /// </summary>
        public bool CheckIfAssemblyIsUnresolvedAndDisplayMessage(out string fileName, out string filePath, out string message)
        {
            filePath = GetFileName();
            fileName = filePath == null ? null : ZlpPathHelper.GetFileNameFromFilePath(filePath);
            var isUnresolved = filePath != null && HasUnloadedSubassembly;
            message = isUnresolved ? string.Format(Application.Current?.TryFindResource("SubassemblyFileNotFound")?.ToString() ?? "{0}", fileName) : null;
            return isUnresolved;
        }
    }
}
