/*
 * Sets up the shared data table export for markup dimensions. The constructor sets the localized
 * display name, the temporary data folder, a header built from a localized format and a fixed
 * product name, the XML root element and the data source. OnlyVisible and ShowUnits appear with
 * localized names and descriptions under the MarkupDimension category.
 */
using System.ComponentModel;
using System.Windows;

using SpinFire.Common.Attributes;
using static SpinFire.Common.Models.TemplatesEditor.TableModel;

namespace SpinFire.Graphics.Models.Export
{
    [LocalizedCategory("MarkupDimension")]
    public class MarkupDimensionsExportModel : ExportDataTableBaseModel
    {

        private bool _exportOnlyVisibleItems;
        private bool _exportUnits;
        #region Properties
       

        [LocalizedDisplayName("OnlyVisible")]
        [LocalizedDescription("OnlyVisibleMarkupsDescription")]
        public bool OnlyVisible
        {
            get { return _exportOnlyVisibleItems; }
            set { _exportOnlyVisibleItems = value; }
        }
        [LocalizedDisplayName("ShowUnits")]
        [LocalizedDescription("ShowUnitsMarkupsDescription")]
        public bool ShowUnits
        {
            get { return _exportUnits; }
            set { _exportUnits = value; }
        }
        #endregion
        public MarkupDimensionsExportModel()
        {
            DisplayName = Application.Current.TryFindResource("MarkupDimensionsExportOptions") as string;
            DataFolderName = "MarkupDimensionData";
            // The format resource must exist, because the lookup result is converted with
            // ToString, whereas DisplayName uses as string and becomes null.
            InformationHeader = string.Format(Application.Current.TryFindResource("MarkupDimensionsInformationHeader").ToString(), "SpinFire Insight");
            XmlStartElement = "MarkupDimension";
            ExportDataSource = DataSource.MarkupDimensions;
        }

        
    }
}
