using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Data.Library;
using SpinFire.IO.Utilities;
using ZetaLongPaths;

namespace SpinFire.Library.Models
{
    /// <summary>
    /// The model that contains a connection.
    /// </summary>
    public class ConnectionModel
    {
        #region Internal Properties

        /// <summary>
        /// May be null when no filters were given.
        /// </summary>
        private readonly List<ConnectionFilterModel> connectionFilters;
        private int id;
        /// <summary>
        /// When this is null, Path is the catalog path itself; otherwise it is combined with the
        /// catalog path.
        /// </summary>
        private readonly string connectionFolder;
        private string name;
        private string catalogPath;
        private string key;
        private readonly ConnectionType type;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the filters.
        /// </summary>
        public List<ConnectionFilterModel> Filters => connectionFilters;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public int Id
        {
            get => id;
            set => id = value;
        }

        /// <summary>
        /// Gets the connection folder.
        /// </summary>
        public string ConnectionFolder => connectionFolder;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get => name;
            set => name = value;
        }

        /// <summary>
        /// Gets or sets the catalog path.
        /// </summary>
        public string CatalogPath
        {
            get => catalogPath;
            set => catalogPath = value;
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        public string Path => ConnectionFolder == null ? CatalogPath : ZlpPathHelper.Combine(CatalogPath, ConnectionFolder);

        /// <summary>
        /// Gets or sets the Key.
        /// </summary>
        public string Key
        {
            get => key;
            set => key = value;
        }

        /// <summary>
        /// Gets the connection model type.
        /// </summary>
        public ConnectionType ConnectionModelType => type;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionModel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="catalogPath">The catalog path.</param>
        /// <param name="connectionFolder">The connection folder.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="filters">The filters.</param>
        public ConnectionModel(string name, string key, string catalogPath, string connectionFolder, int id = -1, List<ConnectionFilterModel> filters = null, ConnectionType connectionModelType = ConnectionType.Folder)
        {
            // Id defaults to -1 and type to Folder when not given; filters are stored as given,
            // without copying, and may be null.
            Name = name;
            Key = key;
            CatalogPath = catalogPath;
            this.connectionFolder = connectionFolder;
            Id = id;
            connectionFilters = filters;
            type = connectionModelType;
        }

        #endregion

        #region Settings

        /// <summary>
        /// The connections kept in the user settings, in their order; each one's Id is its
        /// position. An empty fileName reads the user preferences file; on failure there are none
        /// and errorData says why.
        /// </summary>
        public static List<ConnectionModel> Load(string fileName, out ErrorData errorData)
        {
            if (!LibraryConnectionsUtilities.Load(ref fileName, out var connectionsData, out errorData))
                return new List<ConnectionModel>();

            return (connectionsData.Connections ?? new ConnectionData[0])
                .Select((c, i) => new ConnectionModel(c.Name, c.Key, c.CatalogPath, c.ConnectionFolder, i,
                    c.Filters?.Select(f => new ConnectionFilterModel(f.Name, f.Expression)).ToList(),
                    (ConnectionType)Enum.Parse(typeof(ConnectionType), c.Type)))
                .ToList();
        }

        /// <summary>
        /// Keeps the connections in the user settings (an empty fileName writes the user
        /// preferences file). A custom filter is kept as its wildcard list, an importer's as its
        /// expression.
        /// </summary>
        public static bool Save(List<ConnectionModel> connections, string fileName, out ErrorData errorData)
        {
            var connectionsData = new ConnectionsData
            {
                Connections = connections.Select(c => new ConnectionData
                {
                    Name = c.Name,
                    Key = c.Key,
                    CatalogPath = c.CatalogPath,
                    ConnectionFolder = c.ConnectionFolder,
                    Type = c.ConnectionModelType.ToString(),
                    Filters = c.Filters?.Select(f => new ConnectionFilterData { Name = f.Name, Expression = f.Extensions ?? f.Expression.ToString() }).ToArray()
                }).ToArray()
            };

            return LibraryConnectionsUtilities.Save(connectionsData, ref fileName, out errorData);
        }

        #endregion
    }
}
