/*
 * Base for a filter's layer and entity parts, holding the FilterModel they belong to; the
 * reference is set once by the protected constructor.
 */
namespace SpinFire.Graphics.Models.Views.Filters
{
    public abstract class FilterItemModel
    {
        private FilterModel filterModel;

        public FilterModel FilterModel
        {
            get { return filterModel; }
            private set { filterModel = value; }
        }

        protected FilterItemModel(FilterModel filterModel)
        {
            FilterModel = filterModel;
        }
    }
}
