using System.Collections.Generic;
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
    }
}
