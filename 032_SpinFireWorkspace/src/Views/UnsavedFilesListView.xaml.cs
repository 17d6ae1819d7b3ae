namespace SpinFire.Workspace.Views
{
    /// <summary>
    /// The prompt that lists the open documents with unsaved changes when the documents close.
    /// </summary>
    public partial class UnsavedFilesListView
    {
        public UnsavedFilesListView()
        {
            InitializeComponent();
        }
    }
}
