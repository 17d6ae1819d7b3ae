/*
 * Keeps each column's display order and width keyed by column name, loaded from and saved back to
 * XML. The constructor deserializes a ColumnsData document into the dictionary, callers change
 * entries through UpdateColumnData, and SerializeColumnsDataByName writes the dictionary back out
 * as a ColumnsData array.
 */
using SpinFire.IO.Data.UI.Columns;
using SpinFire.IO.Data.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Common.Models
{
    public class ColumnsModel
    {
        #region Fields
        
        private Dictionary<string, KeyValuePair<int, double>> _columnsDataByName;

        #endregion

        #region Properties

        public Dictionary<string, KeyValuePair<int, double>> ColumnsDataByName
        {
            get { return _columnsDataByName; }
            private set { _columnsDataByName = value; }
        }

        #endregion

        #region Methods

        private void DeserializeColumnsDataByName(string xmlString)
        {
            var columnsData = SerializationUtilities.DeserializeFromXML<ColumnsData>(xmlString);
            // A null document or a missing Columns array gives an empty dictionary, and duplicate
            // names make ToDictionary throw. For example, a column "Name" with Order 2 and Width
            // 150.5 becomes the entry "Name" → (2, 150.5).
            ColumnsDataByName = columnsData?.Columns != null
                ? columnsData.Columns.ToDictionary(c => c.Name, c => new KeyValuePair<int, double>(c.Order, c.Width))
                : new Dictionary<string, KeyValuePair<int, double>>();
        }

        public string SerializeColumnsDataByName()
        {
            return SerializationUtilities.SerializeToXML(new ColumnsData()
            {
                Columns = ColumnsDataByName.Select(c => new ColumnData { Name = c.Key, Order = c.Value.Key, Width = c.Value.Value }).ToArray()
            });
        }

        public void UpdateColumnData(string columnTagName, int columnOrder, double columnWidth)
        {
            // Adds the column if the name is new; otherwise it overwrites that column's order and
            // width.
            ColumnsDataByName[columnTagName] = new KeyValuePair<int, double>(columnOrder, columnWidth);
        }

        #endregion

        public ColumnsModel(string xmlString)
        {
            DeserializeColumnsDataByName(xmlString);
        }
    }
}
