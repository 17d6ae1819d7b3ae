/*
 * Represents one filter in a view's filter list, either backed by a CAD filter or created by name.
 * A CAD-backed filter gets layer and entity parts mirroring the CAD filter's parts. A named filter
 * gets only a layer part, and only when the filters model already has layers. Toggling IsChecked
 * notifies the filters model, has both parts recompute the shared per-layer and per-entity states,
 * then updates the tree once.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class FilterModel
    {
        private readonly CADFilterModel cadFilterModel;

        public FiltersModel FiltersModel
        {
            get { return filtersModel; }
            private set { filtersModel = value; }
        }

        public string Name
        {
            // A CAD-backed filter takes its name from the CAD filter and ignores assignments; only
            // named filters store their own text.
            get { return cadFilterModel != null ? cadFilterModel.Name : _name; }
            set { if (cadFilterModel == null) _name = value;}
        }

        /// <summary>
        /// True only for named filters whose stored name is not blank.
        /// </summary>
        public bool IsNameTranslated { get { return cadFilterModel == null && !string.IsNullOrWhiteSpace(_name); } }

        public LayerFilterItemModel LayerFilterItemModel
        {
            get { return layerFilterItemModel; }
            private set { layerFilterItemModel = value; }
        }

        public EntityFilterItemModel EntityFilterItemModel
        {
            get { return entityFilterItemModel; }
            private set { entityFilterItemModel = value; }
        }


        public bool IsChecked
        {
            get { return _isChecked; }
            // Public assignments always ask for the tree update.
            set { SetIsChecked(value, true); }
        }


        /// <summary>
        /// Returns early when the value is unchanged, so notifications fire only on real changes.
        /// The tree refresh runs only when there is a layer or entity part and updateTree is set,
        /// after both parts have recomputed their shared states.
        /// </summary>
        private void SetIsChecked(bool value, bool updateTree)
        {
            if (_isChecked == value)
            {
                return;
            }

            // The new value is stored before the parts recompute, so EntityModel.IsEnabled already
            // reports this filter's new state when the shared records count enabled entries.
            _isChecked = value;
            if (_isChecked)
            {
                FiltersModel.OnFilterChecked();
            }
            else
            {
                FiltersModel.OnFilterUnchecked();
            }

            if (LayerFilterItemModel != null)
            {
                LayerFilterItemModel.UpdateLayersIsChecked();
            }

            // The entity part passes updateTree false to each shared record, so the shared records
            // request no tree update on the entity side.
            EntityFilterItemModel?.UpdateLayersIsChecked();

            if (updateTree && (LayerFilterItemModel != null || EntityFilterItemModel != null))
            {
                FiltersModel.Update();
            }
        }

        private string _name;
        private bool _isChecked;
        private FiltersModel filtersModel;
        private LayerFilterItemModel layerFilterItemModel;
        private EntityFilterItemModel entityFilterItemModel;

        public FilterModel(FiltersModel filtersModel, CADFilterModel cadFilterModel)
        {
            FiltersModel = filtersModel;
            this.cadFilterModel = cadFilterModel;
            // This constructor dereferences cadFilterModel, so it needs a non-null CAD filter; the
            // null checks in Name and IsNameTranslated serve the named constructor.
            if (cadFilterModel.CADLayerFilterItemModel != null)
            {
                LayerFilterItemModel = new LayerFilterItemModel(this, cadFilterModel.CADLayerFilterItemModel);
            }
            if (cadFilterModel.CADEntityFilterItemModel != null)
            {
                EntityFilterItemModel = new EntityFilterItemModel(this, cadFilterModel.CADEntityFilterItemModel);
            }
        }

        public FilterModel(FiltersModel filtersModel, string name)
        {
            FiltersModel = filtersModel;
            _name = name;
            // A named filter never gets an entity part, so toggling it updates the tree only when
            // a layer part exists.
            if (filtersModel.FiltersLayerModelsByCADLayerModel.Count > 0)
            {
                LayerFilterItemModel = new LayerFilterItemModel(this);
            }
        }


        public bool IsOtherChecked { get; private set; }

        public HashSet<AssemblyItemModel> CheckedAssemblyItemModels { get; private set; } 
        public HashSet<AssemblyItemModel> UncheckedAssemblyItemModels { get; private set; } 
    }
}
