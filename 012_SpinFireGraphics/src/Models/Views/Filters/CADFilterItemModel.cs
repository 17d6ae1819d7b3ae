/*
 * Base for the layer and entity parts of a CAD filter, holding the filter they belong to; the
 * protected constructor lets only derived types create one.
 */
namespace SpinFire.Graphics.Models.Views.Filters
{
    public class CADFilterItemModel
    {
        private CADFilterModel cadFilterModel;

        public CADFilterModel CADFilterModel
        {
            get { return cadFilterModel; }
            private set { cadFilterModel = value; }
        }

        protected CADFilterItemModel(CADFilterModel cadFilterModel)
        {
            CADFilterModel = cadFilterModel;
        }
    }
}
