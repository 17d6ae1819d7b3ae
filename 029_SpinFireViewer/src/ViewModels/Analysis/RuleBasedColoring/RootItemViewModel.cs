using SpinFire.Controls.TreeListView;

namespace SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;
public class RootItemViewModel : RuleBasedColoringItemViewModel, IDragDroppable
{
	public static bool IsOnTop => true;

    public static bool CanBeSelected => false;

    public bool CanBeDropped => true;

    public bool CanBeDragged => false;

    /// <summary>
    /// Uses the parameterless base constructor, so the root has no Graphics3DModel and starts with
    /// an empty, expanded child list.
    /// </summary>
    public RootItemViewModel()
    {
        PropertyName = "Root";
        IsExpanded = true;
    }
}
