/*
 * Pairs a CAD layer with the check state a CAD layer filter gave it. Both values are fixed by the
 * constructor, since the setters are private.
 */
namespace SpinFire.Graphics.Models.Views.Filters
{
    public class CADFilterLayerModel
    {
        private CADLayerModel cadLayerModel;
        private bool isChecked;

        public CADLayerModel CADLayerModel
        {
            get { return cadLayerModel; }
            private set { cadLayerModel = value; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            private set { isChecked = value; }
        }

        public CADFilterLayerModel(CADLayerModel cadLayerModel, bool isChecked)
        {
            CADLayerModel = cadLayerModel;
            IsChecked = isChecked;
        }
    }
}
