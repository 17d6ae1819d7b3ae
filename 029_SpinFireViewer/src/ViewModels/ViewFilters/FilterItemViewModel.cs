using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels.ViewFilters
{
    /// <summary>
    /// Represents a view model for a filter item.
    /// </summary>
    public class FilterItemViewModel : PropertyChangedBase
    {
    }
}
