/*
 * Sets up the rule-based coloring results table export by filling in its display name, data
 * folder, information header, XML root element and data source; all other behaviour is inherited.
 */
using SpinFire.Common.Interfaces;
using static SpinFire.Common.Models.TemplatesEditor.TableModel;
using System.Windows;

namespace SpinFire.Graphics.Models.Export
{
    public class RuleBasedColoringResultsExportModel : ExportDataTableBaseModel
    {
        public RuleBasedColoringResultsExportModel()
        {
            DisplayName = Application.Current.TryFindResource("RuleBasedColoringResultsExportOptions") as string;

            DataFolderName = "RuleBasedColoringResultsData";

            // ToString is called on the lookup directly, so this resource must exist.
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportRuleBasedColoringResultsInformationHeader").ToString(), "RaldaVo Insight");

            XmlStartElement = "RuleBasedColoringResults";

            ExportDataSource = DataSource.RuleBasedColoringResults;
        }
    }
}
