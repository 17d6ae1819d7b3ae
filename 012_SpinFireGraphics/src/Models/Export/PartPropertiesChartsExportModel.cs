/*
 * Sets up the part-properties charts table export by filling in its display name, data folder,
 * information header, XML root element and data source; all other behaviour is inherited.
 */
using SpinFire.Common.Interfaces;
using static SpinFire.Common.Models.TemplatesEditor.TableModel;
using System.Windows;

namespace SpinFire.Graphics.Models.Export
{
    public class PartPropertiesChartsExportModel : ExportDataTableBaseModel
    {
        public PartPropertiesChartsExportModel()
        {
            DisplayName = Application.Current.TryFindResource("PartPropertiesChartsExportOptions") as string;

            DataFolderName = "PartPropertiesChartsData";

            // ToString is called on the lookup directly, so this resource must exist.
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportPartPropertiesChartsInformationHeader").ToString(), "RaldaVo Insight");

            XmlStartElement = "PartPropertiesCharts";

            ExportDataSource = DataSource.PartPropertiesCharts;
        }
    }
}
