using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Import
{
    public abstract partial class ImportModel
    {
        /// <summary>The document the import last loaded its models into.</summary>
        public Graphics3DModel Graphics3DModel { get; set; }

        /// <summary>
        /// Reloads the CAD model of the root item with its product occurrences (its subassemblies included) into
        /// the root's document; false when the model could not be reloaded.
        /// </summary>
        public bool InitializeProductOccurrence(CADModelItemModel rootCADModelItemModel, bool updateViews)
        {
            Graphics3DModel = rootCADModelItemModel.Graphics3DModel;
            var cadModel = rootCADModelItemModel.CADModel;
            if (cadModel == null || cadModel.Reload().Status() != HPS.IOResult.Success)
            {
                return false;
            }
            rootCADModelItemModel.ReloadComponent(cadModel);
            if (updateViews)
            {
                Graphics3DModel.UpdateCanvas();
            }
            return true;
        }
    }
}
