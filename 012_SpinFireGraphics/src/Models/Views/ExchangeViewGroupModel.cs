/*
 * Abstract base for a named group of view item models. The constructor fixes the group type and a
 * name, which defaults to the enum member's text. The name also serves as the resource key for the
 * displayed title. The item list is created only when first requested.
 */
using System.Collections.Generic;
using System.Windows;

namespace SpinFire.Graphics.Models.Views
{
    public abstract class ExchangeViewGroupModel
    {
        // <summary>
        // List of all the view model views.
        // </summary>
        protected List<ViewItemModel> _viewItemModels;

        public GroupType Type { get; private set; }

        public string Name { get; private set; }

        public virtual string DisplayName
        {
            get
            {
                return Application.Current.TryFindResource(Name).ToString();
            }
        }

        public enum GroupType
        {
            StandardViews,
            UserViews,
            CADViews,
            Model,
            Part,
        };

        public virtual List<ViewItemModel> GetViewItemModels()
        {
            // The null-coalescing assignment creates the list once and returns that same instance
            // afterwards, so callers that add to or remove from it change the group itself.
            return _viewItemModels ?? (_viewItemModels = new List<ViewItemModel>());
        }

        protected ExchangeViewGroupModel(GroupType type, string name = null)
        {
            Type = type;
            // With no name given, GroupType.Model yields the name "Model".
            Name = name ?? type.ToString();
        }
    }
}
