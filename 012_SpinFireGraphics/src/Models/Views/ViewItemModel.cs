/*
 * Forms the base model for an entry in the view list. It wraps the view's ViewData and optional
 * geometry, a filters model, and the 3D views that show it. The base Type is CrossSection when the
 * camera direction says so and Standard otherwise; other virtual members let derived views change
 * type, name, geometry and startup behavior. The static factory captures the current HPS camera
 * and Windows user to build a user view. The connected-view helpers save, restore or refresh
 * visibility across ConnectedViews, which starts empty.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Filters;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views
{
    public class ViewItemModel
    {
        /// <summary>
        /// The base Type getter returns only Standard or CrossSection; the other members are for
        /// derived views.
        /// </summary>
        public enum ViewType
        {
            Standard,
            User,
            CAD,
            DefaultCAD,
            CrossSection,
            SectionProfiles,
            ModelSurface,
            ModelPartSurface,
            ReadOnlyView,
        }

        private ViewData viewData;

        /// <summary>
        /// Copied from the assembly view item in the assembly-based constructor; false for views
        /// built straight from ViewData.
        /// </summary>
        protected bool IsViewModelsStartupStylesInitialized { get; set; } = false;

        public ViewData ViewData
        {
            get { return viewData;}
            set { viewData = value; }
        }

        private GeometryData geometryData;
        public GeometryData GeometryData
        {
            get { return geometryData; }
            set { geometryData = value; }
        }

        /// <summary>
        /// Reads ViewData.Name, so ViewData must be set before the name is shown.
        /// </summary>
        public virtual string DisplayName { get { return ViewData.Name; } }

        private CameraProjection cameraProjection;
        public CameraProjection CameraProjection
        {
            get { return cameraProjection; }
            protected set { cameraProjection = value; }
        }

        public virtual ViewType Type
        {
            get
            {
                if (ViewData.CameraDirection == Graphics3DView.CameraDirection.CrossSection)
                {
                    return ViewType.CrossSection;
                }
                else
                {
                    return ViewType.Standard;
                }
            }
        }

        public bool HasCamera { get { return ViewData.Camera != null; } }

        /// <summary>
        /// The base class reports no geometry even when GeometryData is set.
        /// </summary>
        public virtual bool HasGeometry { get { return false; } }

        public virtual bool HasSection { get { return ViewData.SectionData != null; } }

        private List<Graphics3DView> connectedViews;
        public List<Graphics3DView> ConnectedViews
        {
            get { return connectedViews; }
            private set { connectedViews = value; }
        }

        private FiltersModel filtersModel;
        public FiltersModel FiltersModel
        {
            get { return filtersModel; }
            protected set { filtersModel = value; }
        }

        private IViewItemViewModel viewItemViewModel;
        public IViewItemViewModel ViewItemViewModel
        {
            get { return viewItemViewModel;}
            set { viewItemViewModel = value; }
        }


        public static UserViewItemModel CreateUserViewItemModel(
            UserViewGroupModel userViewGroupModel, string name, Graphics3DModel graphics3DModel, HpsViewModel hpsView, 
            Graphics3DView.CameraDirection cameraDirection, GeometryData geometryData, bool isStartup = false)
        {
            // The creator is the current Windows account name, kept as null if no identity is
            // returned; the time is local.
            WindowsIdentity user = WindowsIdentity.GetCurrent();
            var createdByUser = user != null ? user.Name : null;
            var createDateTime = DateTime.Now;

            // The camera is read from the view's segment key and its near limit is unset before
            // the camera goes into the new view data.
            hpsView.GetSegmentKey().ShowCamera(out var hpsCamera);
            hpsCamera.UnsetNearLimit();
            var userViewData = geometryData.CreateUserViewData(name, cameraDirection, hpsCamera, createDateTime, createdByUser, isStartup);
            return userViewData.CreateUserViewItemModel(userViewGroupModel, graphics3DModel);
        }

        /// <summary>
        /// Pairs with RestoreAssemblyItemsVisibilityForConnectedViews, which reapplies the saved
        /// state and updates each view.
        /// </summary>
        public void SaveAssemblyItemsVisibilityForConnectedViews()
        {
            foreach (var view in ConnectedViews)
            {
                view.SaveAssemblyItemsVisibility();
            }
        }

        public void RestoreAssemblyItemsVisibilityForConnectedViews()
        {
            foreach (var view in ConnectedViews)
            {
                view.RestoreAssemblyItemsVisibility(true);
                view.Update();
            }
        }

        public void UpdateConnectedViews()
        {
            // ForEach is only a shorter loop here; with no connected views nothing happens.
            ConnectedViews.ForEach(v => v.Update());
        }

        /// <summary>
        /// Empty hook for derived views to apply startup styles.
        /// </summary>
        public virtual void SetupStartupStyles()
        {
            
        }

        /// <summary>
        /// Empty hook for derived views to handle a duplicate selection.
        /// </summary>
        public virtual void ProcessDuplicateSelection(Graphics3DModel graphics3DModel)
        {
            
        }

        /// <summary>
        /// The assembly item's camera is used only once its startup styles are initialized;
        /// otherwise the view has no camera, and CameraProjection keeps the enum default.
        /// </summary>
        protected ViewItemModel(Models.Assembly.ViewItemModel viewItemModel) : this(
            viewData: new ViewData(viewItemModel.Name, Graphics3DView.CameraDirection.Default, viewItemModel.CADModelItemModel.IsViewModelsStartupStylesInitialized ? viewItemModel.GetCamera() : null)) 
        {
            IsViewModelsStartupStylesInitialized = viewItemModel.CADModelItemModel.IsViewModelsStartupStylesInitialized;
        }

        protected ViewItemModel(ViewData viewData)
        {
            ViewData = viewData;
            if (viewData.Camera != null)
            {
                CameraProjection cameraProjection;
                // The stored projection text is parsed into the enum, and Orthographic is used
                // whenever parsing fails.
                if (!Enum.TryParse(viewData.Camera.Projection, out cameraProjection))
                {
                    cameraProjection = CameraProjection.Orthographic;
                }
                CameraProjection = cameraProjection;
            }

            // The list starts empty, so the visibility helpers do nothing until views are added.
            ConnectedViews = new List<Graphics3DView>();
        }
    }
}
