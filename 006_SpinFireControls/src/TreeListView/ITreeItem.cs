/*
 * Tree item exposing a typed parent, a processing-exclusion flag and a processing counter.
 */
namespace SpinFire.Controls.TreeListView
{
  public interface ITreeItem<TTreeBranchItem>
  {
    TTreeBranchItem Parent { get; }

    bool ExcludeFromTreeUtilitiesProcessing { get; }

    int ProcessingItemsCounter { get; }
  }
}
