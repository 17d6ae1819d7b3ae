using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Library.Models;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// The root of a Centro connection in the library tree (a project or a favourites group). Its
    /// files are kept in the connection folder below the catalogue path.
    /// </summary>
    public class CentroConnectionItemViewModel : CentroItemViewModel
    {
        public string CatalogPath { get; }

        public string ConnectionFolder { get; }

        public CentroConnectionItemViewModel(string name, string key, string catalogId, string catalogPath, string connectionFolder,
            List<ConnectionFilterModel> filters, int id, IEventAggregator events, ConnectionType connectionType)
            : base(null, name, key, catalogId, connectionFolder == null ? catalogPath : ZlpPathHelper.Combine(catalogPath, connectionFolder),
                filters, id, events, connectionType)
        {
            CatalogPath = catalogPath;
            ConnectionFolder = connectionFolder;
        }
    }
}
