namespace SpinFire.Library.Messages
{
    /// <summary>
    /// A Centro item (connection, project or part) was selected; with no arguments the Centro
    /// selection was cleared.
    /// </summary>
    public class SelectedCentroMessage
    {
        public int Id { get; }
        public string Path { get; }
        public string Key { get; }
        public bool IsSingleSelect { get; }
        public int SelectedItemsType { get; }
        public bool IsSelectedItemChanged { get; set; }

        public SelectedCentroMessage(int id = -1, string path = null, string key = null, bool isSingleSelect = true, int selectedItemsType = 0)
        {
            Id = id;
            Path = path;
            Key = key;
            IsSingleSelect = isSingleSelect;
            SelectedItemsType = selectedItemsType;
        }
    }
}
