/*
 * Sets up the shared data table export for tube data: the display name, temporary data folder,
 * localized header and data source. The XML root element is BillOfMaterial, not a tube name. It
 * adds a ShowUnits option with a localized name and description.
 */
using System.ComponentModel;
using System.Windows;

using SpinFire.Common.Attributes;
using static SpinFire.Common.Models.TemplatesEditor.TableModel;

namespace SpinFire.Graphics.Models.Export
{
    public class TubeDataExportModel : ExportDataTableBaseModel
    {
        private bool _exportUnits;
        #region Properties
        [LocalizedDisplayName("ShowUnits")]
        [LocalizedDescription("ShowUnitsMarkupsDescription")]
        public bool ShowUnits
        {
            get { return _exportUnits; }
            set { _exportUnits = value; }
        }
        #endregion
        public TubeDataExportModel()
        {
            DisplayName = Application.Current.TryFindResource("TubeExportOptions") as string;
            DataFolderName = "TubeData";
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportTubeInformationHeader").ToString(), "SpinFire Insight");
            XmlStartElement = "BillOfMaterial";
            ExportDataSource = DataSource.Tube;
        }
    }
}
