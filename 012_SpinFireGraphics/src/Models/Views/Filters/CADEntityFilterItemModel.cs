/*
 * Builds a check state for every assembly entity in the shared CAD filters pool, for one CAD
 * filter. The constructor walks that pool and wraps each entity with a flag. The flag says whether
 * the entity's membership in the given set agrees with the inclusive flag.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views.Filters
{
    public class CADEntityFilterItemModel : CADFilterItemModel
    {
        private HashSet<CADFilterEntityModel> cadFilterEntityModels;
        public HashSet<CADFilterEntityModel> CADFilterEntityModels
        {
            get { return cadFilterEntityModels; }
            private set { cadFilterEntityModels = value; }
        }

        public CADEntityFilterItemModel(CADFilterModel cadFilterModel, bool isInclusive, 
            HashSet<AssemblyItemModel> assemblyItemModels) : base(cadFilterModel)
        {
            cadFilterEntityModels = new HashSet<CADFilterEntityModel>();
            foreach (var entity in cadFilterModel.CADFiltersModel.AllFilterEntities)
            {
                var containEntity = assemblyItemModels.Contains(entity);
                // When isInclusive is false the test is inverted: entities listed in
                // assemblyItemModels start unchecked and every other pooled entity starts checked.
                var cadFilterEntityModel = new CADFilterEntityModel(entity, isInclusive ? containEntity : !containEntity);
                cadFilterEntityModels.Add(cadFilterEntityModel);
            }
        }
    }
}
