/*
 * Sets up the shared data table export for section profiles by setting the display name, temporary
 * data folder, localized header, XML root "SectionProfiles" and data source. It adds no options.
 */
using System.Windows;

using static SpinFire.Common.Models.TemplatesEditor.TableModel;

namespace SpinFire.Graphics.Models.Export
{
    public class SectionProfileDataExportModel : ExportDataTableBaseModel
    {
        public SectionProfileDataExportModel()
        {
            DisplayName = Application.Current.TryFindResource("SectionProfilesExportOptions") as string;
            DataFolderName = "SectionProfilesData";
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportSectionInformationHeader").ToString(), "SpinFire Insight");
            XmlStartElement = "SectionProfiles";
            ExportDataSource = DataSource.SectionProfiles;
        }
    }
}
