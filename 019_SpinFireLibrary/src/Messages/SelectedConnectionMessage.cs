using System.Collections.Generic;
using SpinFire.Library.Models;

namespace SpinFire.Library.Messages
{
    /// <summary>
    /// A folder connection of the library tree was selected: its id, root path and filters,
    /// whether it was selected alone, and the context menu it was selected for.
    /// </summary>
    public class SelectedConnectionMessage
    {
        public int Id { get; }
        public string Path { get; }
        public List<ConnectionFilterModel> Filters { get; }
        public bool IsRefresh { get; }
        public bool IsSingleSelect { get; }
        public int SelectedItemsType { get; }

        public SelectedConnectionMessage(int id, string path, List<ConnectionFilterModel> filters, bool isRefresh, bool isSingleSelect, int selectedItemsType)
        {
            Id = id;
            Path = path;
            Filters = filters;
            IsRefresh = isRefresh;
            IsSingleSelect = isSingleSelect;
            SelectedItemsType = selectedItemsType;
        }
    }
}
