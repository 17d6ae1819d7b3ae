using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Features;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.ViewModels.FeatureTrees;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    /// <summary>
    /// Tree node over an AssemblyBranchItemModel. Its children view models are made on first
    /// use (Children or ForceGetChildren) from the model's children, each by CreateChild, which
    /// picks the item view model for the model's type.
    /// </summary>
    public class AssemblyBranchItemViewModel : AssemblyItemViewModel, IAssemblyBranchItemViewModel, ISetIsExpanded, IExpandable
    {
        private static string _collapseTranslation;
        private static string _expandTranslation;

        private BindableCollection<AssemblyItemViewModel> _children;
        private bool _isExpanded;

        private static string CollapseTranslation
        {
            get { return _collapseTranslation ?? (_collapseTranslation = Application.Current.TryFindResource("Collapse").ToString()); }
        }

        private static string ExpandTranslation
        {
            get { return _expandTranslation ?? (_expandTranslation = Application.Current.TryFindResource("Expand").ToString()); }
        }

        public AssemblyBranchItemModel AssemblyBranchItemModel
        {
            get { return (AssemblyBranchItemModel)_assemblyItemModel; }
        }

        /// <summary>
        /// Made on first read from the model's children.
        /// </summary>
        public BindableCollection<AssemblyItemViewModel> Children
        {
            get
            {
                if (_children == null)
                {
                    ForceGetChildren();
                }
                return _children;
            }
        }

        IList IParent.Children
        {
            get { return Children; }
        }

        public int ChildrenCount
        {
            get { return _children?.Count ?? 0; }
        }

        /// <summary>
        /// Read from the model, so the expander shows before the children view models exist.
        /// </summary>
        public bool HasChildren
        {
            get { return AssemblyBranchItemModel.Children?.Count > 0; }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value)
                    return;

                _isExpanded = value;
                NotifyOfPropertyChange(() => IsExpanded);
                NotifyOfPropertyChange(() => CollapseExpandText);
            }
        }

        public string CollapseExpandText
        {
            get { return IsExpanded ? CollapseTranslation : ExpandTranslation; }
        }

        public override bool IsCollapseExpandVisible
        {
            get { return HasChildren; }
        }

        public virtual bool ShouldExpand
        {
            get { return true; }
        }

        public virtual bool ShouldCollapse
        {
            get { return true; }
        }

        public bool HasUnloadedSubassembly
        {
            get { return AssemblyBranchItemModel.HasUnloadedSubassembly; }
        }

        public bool HasProductOccurrence
        {
            get { return AssemblyBranchItemModel.HasProductOccurrence; }
        }

        public bool HasUnloadedSurfaces
        {
            get { return AssemblyBranchItemModel.HasUnloadedSurfaces; }
        }

        public ITreeListViewSelectionModel SelectionModel
        {
            get { return _browser3DAssemblyViewModel.SelectionModel; }
        }

        public IEnumerable<IAssemblyItemViewModel> GetChildren()
        {
            return _children ?? Enumerable.Empty<IAssemblyItemViewModel>();
        }

        /// <summary>
        /// Brings the children view models in step with the model's children: a child without a
        /// view model in this list gets one, a view model whose model left is dropped.
        /// </summary>
        public IEnumerable<IAssemblyItemViewModel> ForceGetChildren()
        {
            if (_children == null)
            {
                _children = new BindableCollection<AssemblyItemViewModel>();
            }

            var models = AssemblyBranchItemModel.Children ?? new List<AssemblyItemModel>();
            foreach (var child in _children.Where(a => !models.Contains(a.AssemblyItemModel)).ToList())
            {
                _children.Remove(child);
            }

            for (var i = 0; i < models.Count; i++)
            {
                if (_children.Any(a => a.AssemblyItemModel == models[i]))
                    continue;

                var child = CreateChild(models[i]);
                if (child != null)
                {
                    _children.Insert(Math.Min(i, _children.Count), child);
                }
            }

            return _children;
        }

        public IEnumerable<IAssemblyItemViewModel> GetAllChildren(Func<IAssemblyItemViewModel, bool> breakCondition = null)
        {
            foreach (var child in ForceGetChildren().ToList())
            {
                yield return child;

                // The walk does not go below a child that meets the break condition.
                if (breakCondition != null && breakCondition(child))
                    continue;

                if (child is AssemblyBranchItemViewModel branch)
                {
                    foreach (var item in branch.GetAllChildren(breakCondition))
                    {
                        yield return item;
                    }
                }
            }
        }

        public void LoadAllChildrenRecursive()
        {
            foreach (var child in ForceGetChildren().OfType<AssemblyBranchItemViewModel>())
            {
                child.LoadAllChildrenRecursive();
            }
        }

        /// <summary>
        /// Loads the surfaces the model holds on demand, then shows them in the tree.
        /// </summary>
        public async Task LoadSurfaces()
        {
            if (!HasUnloadedSurfaces)
                return;

            await Task.Run(() => AssemblyBranchItemModel.LoadSurfaces());
            ForceGetChildren();
            NotifyOfUnloadedSurfacesStatusChanged();
        }

        /// <summary>
        /// A model child added after the children were made gets its view model here; before that
        /// the first read of Children picks it up.
        /// </summary>
        public void AddChild(AssemblyItemModel assemblyItemModel)
        {
            if (_children == null || _children.Any(a => a.AssemblyItemModel == assemblyItemModel))
                return;

            var child = CreateChild(assemblyItemModel);
            if (child != null)
            {
                _children.Add(child);
                NotifyOfPropertyChange(() => HasChildren);
            }
        }

        /// <summary>
        /// The children factory: the item view model for each model type. Views and PMI have no
        /// node in the assembly tree.
        /// </summary>
        protected virtual AssemblyItemViewModel CreateChild(AssemblyItemModel model)
        {
            var browser = _browser3DAssemblyViewModel;
            switch (model)
            {
                case ViewItemModel _:
                case PMIItemModel _:
                    return null;
                case PartItemModel _:
                    return new PartItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case SetItemModel _:
                    return new SetItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case BRepSolidItemModel _:
                    return new BRepSolidItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case PolyBRepSolidItemModel _:
                    return new PolyBRepSolidItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case BRepOpenShellItemModel _:
                    return new BRepOpenShellItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case PolyBrepOpenShellItemModel _:
                    return new PolyBRepOpenShellItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case BRepSurfaceItemModel _:
                    return new BRepSurfaceItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case TessellatedSurfaceItemModel _:
                    return new TessellatedSurfaceItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case PointsetItemModel _:
                    return new PointsetItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case PolylineItemModel _:
                    return new PolylineItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case PolywireItemModel _:
                    return new PolywireItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case PlaneAssemblyItemModel _:
                    return new PlaneAssemblyItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case FeatureTreeModel _:
                    return new FeatureTreeViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case FeatureBranchModel _:
                    return new FeatureBranchViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case FeatureModel _:
                    return new FeatureViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                case AssemblyBranchItemModel _:
                    return new AssemblyBranchItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
                default:
                    return new AssemblyItemViewModel(_windowManager, _events, _graphics3DModel, model, this, browser);
            }
        }

        public void NotifyOfSubassemblyCouldBeLoadedChanged()
        {
            NotifyOfPropertyChange(() => HasUnloadedSubassembly);
        }

        public void NotifyOfHasProductOccurrenceChanged()
        {
            NotifyOfPropertyChange(() => HasProductOccurrence);
        }

        public void NotifyOfNameChanged()
        {
            DisplayName = Name;
            NotifyOfPropertyChange(() => Name);
        }

        public void NotifyOfLoadingComplete()
        {
            NotifyOfPropertyChange(() => HasChildren);
            NotifyOfPropertyChange(() => HasUnloadedSubassembly);
            NotifyOfIsCheckedChanged();
        }

        public void NotifyOfUnloadedSurfacesStatusChanged()
        {
            NotifyOfPropertyChange(() => HasUnloadedSurfaces);
        }

        public AssemblyBranchItemViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, AssemblyItemModel assemblyItemModel,
            AssemblyBranchItemViewModel parent, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
            // The model finds its tree node through this link (AssemblyItemViewModel.AssemblyBranchItemViewModel).
            AssemblyBranchItemModel.AssemblyBranchItemViewModel = this;
        }
    }
}
