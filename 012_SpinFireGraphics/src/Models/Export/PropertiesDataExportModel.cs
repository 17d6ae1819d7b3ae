/*
 * Sets up the shared data table export for properties data: the display name, temporary data
 * folder, localized header, XML root "Properties" and data source. It adds no options of its own.
 */
using System.Windows;

using static SpinFire.Common.Models.TemplatesEditor.TableModel;

namespace SpinFire.Graphics.Models.Export
{
    public class PropertiesDataExportModel : ExportDataTableBaseModel
    {
        public PropertiesDataExportModel()
        {
            DisplayName = Application.Current.TryFindResource("PropertiesExportOptions") as string;
            DataFolderName = "PropertiesData";
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportPropertiesInformationHeader").ToString(), "SpinFire Insight");
            XmlStartElement = "Properties";
            ExportDataSource = DataSource.Properties;
        }
    }
}
