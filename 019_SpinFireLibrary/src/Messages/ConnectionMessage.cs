using System.Collections.Generic;
using SpinFire.Library.Models;

namespace SpinFire.Library.Messages
{
    /// <summary>
    /// The connection message container.
    /// </summary>
    public class ConnectionMessage
    {
        #region Internal Fields/State

        /// <summary>
        /// Immutable carrier of connection settings sent through the event aggregator.
        /// </summary>
        private readonly bool showMessageBox;
        private readonly string name;
        private readonly string catalogPath;
        private readonly string key;
        /// <summary>
        /// Stored as given, so a sender that later changes the list also changes what the receiver
        /// sees.
        /// </summary>
        private readonly List<ConnectionFilterModel> connectionFilters;
        /// <summary>
        /// Defaults to -1 when not given.
        /// </summary>
        private readonly int id;
        private readonly string connectionFolder;
        private readonly ConnectionType connectionType;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the show message box.
        /// </summary>
        /// <value>The show message box.</value>
        public bool ShowMessageBox => showMessageBox;

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name => name;

        /// <summary>
        /// Gets the catalog path.
        /// </summary>
        /// <value>The catalog path.</value>
        public string CatalogPath => catalogPath;

        /// <summary>
        /// Gets the Key.
        /// </summary>
        public string Key => key;

        /// <summary>
        /// Gets the filters.
        /// </summary>
        public List<ConnectionFilterModel> Filters => connectionFilters;

        /// <summary>
        /// Gets the id.
        /// </summary>
        public int Id => id;

        /// <summary>
        /// Gets the connection folder.
        /// </summary>
        public string ConnectionFolder => connectionFolder;

        /// <summary>
        /// Gets the type of the connection.
        /// </summary>
        public ConnectionType ConnectionType => connectionType;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionMessage" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="catalogPath">The catalog path.</param>
        /// <param name="connectionFolder">The connection folder.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="filters">The filters.</param>
        public ConnectionMessage(string name, string key, string catalogPath, string connectionFolder, List<ConnectionFilterModel> filters = null, int id = -1,
            ConnectionType connectionType = ConnectionType.Folder, bool showMessageBox = true)
        {
            // Note that filters come before id here, the reverse of the ConnectionModel
            // constructor, so positional arguments do not carry over between the two.
            this.name = name;
            this.key = key;
            this.catalogPath = catalogPath;
            this.connectionFolder = connectionFolder;
            this.connectionFilters = filters;
            this.id = id;
            this.connectionType = connectionType;
            this.showMessageBox = showMessageBox;
        }

        #endregion
    }
}
