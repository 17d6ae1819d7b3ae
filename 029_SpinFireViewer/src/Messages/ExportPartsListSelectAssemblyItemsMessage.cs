/*
 * Carries a Caliburn.Micro BindableCollection of parts-list item view models together with a
 * Flatten flag for selecting assembly items during parts-list export.
 */
using Caliburn.Micro;
using SpinFire.Viewer.ViewModels.ExportPartsList;

namespace SpinFire.Viewer.Messages
{
    public class ExportPartsListSelectAssemblyItemsMessage
    {
        #region Construction

        public ExportPartsListSelectAssemblyItemsMessage(BindableCollection<AssemblyItemPartsListViewModel> items, bool flatten)
        {
            #region Contracts

            #endregion

            #region Initialization

            Items = items;
            Flatten = flatten;
            #endregion
        }
        #endregion

        #region Properties

        public BindableCollection<AssemblyItemPartsListViewModel> Items { get; }

        /// <summary>
        /// Unlike Items, Flatten has a public setter, so any holder of the message can change it
        /// after construction.
        /// </summary>
        public bool Flatten { get; set; }

        #endregion
    }
}
