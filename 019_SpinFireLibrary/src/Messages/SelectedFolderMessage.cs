using System.Collections.Generic;
using SpinFire.Library.Models;

namespace SpinFire.Library.Messages
{
    /// <summary>
    /// A folder of the library tree was selected: its path and file filters, the context menu it
    /// was selected for (SelectedItemsType) and whether the folder could not be read.
    /// </summary>
    public class SelectedFolderMessage
    {
        public string Path { get; }
        public List<ConnectionFilterModel> Filters { get; }
        public bool IsRefresh { get; }
        public int SelectedItemsType { get; }
        public bool HasError { get; }

        public SelectedFolderMessage(string path, List<ConnectionFilterModel> filters, bool isRefresh, int selectedItemsType = 16, bool hasError = false)
        {
            Path = path;
            Filters = filters;
            IsRefresh = isRefresh;
            SelectedItemsType = selectedItemsType;
            HasError = hasError;
        }
    }
}
