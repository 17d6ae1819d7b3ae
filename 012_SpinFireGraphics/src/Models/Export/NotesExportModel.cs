/*
 * Sets up the shared data table export for notes: the display name, temporary data folder,
 * localized header, XML root "Notes" and data source. It adds an OnlyVisible option shown under
 * the localized Notes category.
 */
using System.ComponentModel;
using System.Windows;

using SpinFire.Common.Attributes;
using static SpinFire.Common.Models.TemplatesEditor.TableModel;

namespace SpinFire.Graphics.Models.Export
{
    [LocalizedCategory("Notes")]
    public class NotesExportModel : ExportDataTableBaseModel
    {
        #region Properties
        [LocalizedDisplayName("OnlyVisible")]
        [LocalizedDescription("OnlyVisibleMarkupsDescription")]
        public bool OnlyVisible { get; set; }
        #endregion
        public NotesExportModel()
        {
            DisplayName = Application.Current.TryFindResource("NotesExportOptions") as string;
            DataFolderName = "NotesData";
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportNotesInformationHeader").ToString(), "SpinFire Insight");
            XmlStartElement = "Notes";
            ExportDataSource = DataSource.Notes;
        }
    }
}
