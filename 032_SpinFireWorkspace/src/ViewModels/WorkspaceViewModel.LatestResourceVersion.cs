using System.Threading;
using System.Threading.Tasks;
using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.Workspace.ViewModels
{
    public partial class WorkspaceViewModel
    {
        /// <summary>
        /// The Centro server's current record of the resource version (its version number and
        /// file); null without a key or when the server can't be asked.
        /// </summary>
        public async Task<ResourceFileInfoModel> GetLatestResourceVersionAsync(string resourceVersionKey)
        {
            if (string.IsNullOrEmpty(resourceVersionKey))
            {
                return null;
            }

            using (var centroManager = new SpinFire.Centro.Managers.CentroManager())
            {
                var result = await centroManager.GetResourceVersion(resourceVersionKey, new CancellationTokenSource());
                return result.IsSuccess ? result.ReturnValue : null;
            }
        }
    }
}
