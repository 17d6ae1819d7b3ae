using RaldaVo.Common.Interfaces;
using RaldaVo.Common.Models.TemplatesEditor.TableModel;
using System.Windows;

namespace RaldaVo.Graphics.Models.Export
{
    /// <summary>
    /// Table export of part property charts; the folder name and XML element below name where and
    /// under which root the data is written.
    /// </summary>
    public class PartPropertiesChartsExportModel : ExportDataTableBaseModel
    {
        public PartPropertiesChartsExportModel()
        {
            DisplayName = Application.Current.TryFindResource("PartPropertiesChartsExportOptions") as string;

            DataFolderName = "PartPropertiesChartsData";

            // ToString throws if the resource is missing, whereas DisplayName above simply becomes
            // null.
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportPartPropertiesChartsInformationHeader").ToString(), "RaldaVo Insight");

            XmlStartElement = "PartPropertiesCharts";

            ExportDataSource = DataSource.PartPropertiesCharts;
        }
    }
}
