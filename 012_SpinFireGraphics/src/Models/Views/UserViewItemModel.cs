using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Data.Sectioning;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views
{
    /// <summary>
    /// A user-created view with its own camera, geometry, section and markups. It is disposed by
    /// its group when deleted.
    /// </summary>
    public class UserViewItemModel : TransactionViewItemModel, IDisposable
    {
        private bool _disposed;

        public UserViewGroupModel UserViewGroupModel { get; private set; }

        public UserViewData ViewData { get; set; } // the data of the user view
        public Guid Guid => ViewData.ViewId;
        public override ViewType Type
        {
            get
            {
                // A view whose camera direction is CrossSection reports itself as a cross-section
                // view rather than a plain user view.
                if (ViewData.CameraDirection == Graphics3DView.CameraDirection.CrossSection)
                {
                    return ViewType.CrossSection;
                }
                return ViewType.User;
            }
        }

        private UserViewItemType _userViewType;

        public UserViewItemType UserViewType { get { return _userViewType; } private set { _userViewType = value; } }

        public enum UserViewItemType
        {
            Default,
            DraftAngleAnalysis,
            SectionProfiles
        }

        public override bool HasGeometry
        {
            get { return ViewData.Geometry != null; }
        }

        public override bool HasSection
        {
            get { return ViewData.SectionData != null; }
        }

        // <summary>
        // The list of all markups that have a view
        // </summary>
        private List<MarkupModel> _markupModels;

        public List<MarkupModel> MarkupModels
        {
            get { return _markupModels; }
            private set
            {
                _markupModels = value;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated calls harmless. Only the flag is set here, and nothing else
            // is released.
            if (_disposed)
                return;

            _disposed = true;
        }

        // <summary>
        // Remove all the markupmodels that has the markupmodel as a parent from the view
        // </summary>
        // <param name="markupModel"> The parent markup</param>
        public void RemoveChildMarkupsFromView(MarkupModel markupModel)
        {
            var childMarkups = markupModel.GetChildren();
            // A null child list means there is nothing to remove.
            if (childMarkups != null)
            {
                foreach (var childMarkup in childMarkups)
                {
                    RemoveMarkupFromView(childMarkup);
                }
            }
        }

        // <summary>
        // Gets a the camera of a specific view item
        // set the value of the viewing camera
        // </summary>
        // <param name="hpsView">The hps view model</param>
        public void UpdateCamera(HpsViewModel hpsView)
        {
            CameraKit cameraKit;
            hpsView.GetSegmentKey().ShowCamera(out cameraKit);
            // The near limit is cleared before capture, so the stored camera does not keep the
            // live view's near-limit setting.
            cameraKit.UnsetNearLimit();
            ViewData.Camera = new CameraData(cameraKit);
            Camera.Projection cameraProjection; cameraKit.ShowProjection(out cameraProjection);
            // The projection is also kept on the item itself, apart from the stored camera data.
            CameraProjection = (IO.Options.Visualization.CameraProjection)cameraProjection;
        }

        // <summary>
        // Clone of the geometry data
        // </summary>
        // <param name="geometryData"> The geometry set to be set to the user view data</param>
        public void UpdateGeometry(GeometryData geometryData)
        {
            // Geometry is stored as a clone, unlike section data below, which keeps the caller's
            // instance.
            ViewData.Geometry = geometryData.Clone();
        }

        // <summary>
        // Sets the model view section data
        // </summary>
        // <param name="sectionData">The new model view section data</param>
        public void UpdateSection(SectionCutData sectionData)
        {
            ViewData.SectionData = sectionData;
        }

        // <summary>
        // Gets the list of all the user markups that are not axislengths
        // </summary>
        // <returns>List of user view markups</returns>
        public List<UserViewMarkupModel> GetUserViewMarkups()
        {
            var userViewMarkups = new List<UserViewMarkupModel>();
            // A new list of wrappers is built on every call. MarkupModels is set in the
            // constructor, so it is not null here.
            foreach (var markupModel in MarkupModels)
            {
                // The AxisLengthMarkupModel has no exchange markup data therefore we will not include it in our list of UserViewMarkups
                if (markupModel.Type == MarkupModel.MarkupType.AxisLength)
                {
                    continue;
                }
                userViewMarkups.Add(new UserViewMarkupModel(this, markupModel));
            }
            return userViewMarkups;
        }

        // <summary>
        // Create a camerakit default if there currently is no camera
        // </summary>
        public void InitializeCamera()
        {
            // Only a missing camera is filled in, and an existing one is kept. The same holds for
            // the geometry and section initializers below.
            if (!HasCamera)
            {
                ViewData.Camera = new CameraData(CameraKit.GetDefault());
            }
        }

        // <summary>
        // Create a geometrydata if currently there is not
        // </summary>
        public virtual void InitializeGeometry()
        {
            if (!HasGeometry)
            {
                ViewData.Geometry = new GeometryData();
            }
        }

        // <summary>
        // Creates a sectioncut if currently there is not
        // </summary>
        public void InitializeSection()
        {
            if (!HasSection)
            {
                ViewData.SectionData = new SectionCutData();
            }
        }

        // <summary>
        // Deletes the camera of the view
        // </summary>
        public void DeleteCamera()
        {
            // Setting the camera, geometry or section to null is how each is removed. HasGeometry
            // and HasSection then report false.
            ViewData.Camera = null;
        }

        // <summary>
        // Deletes the geometry of the view
        // </summary>
        public void DeleteGeometry()
        {
            ViewData.Geometry = null;
        }

        // <summary>
        // Deletes the section of the view
        // </summary>
        public void DeleteSection()
        {
            ViewData.SectionData = null;
        }

        // <summary>
        // Remove the markup from the selected view
        // </summary>
        // <param name="markupModel"> The to be remove markup</param>
        public void RemoveMarkupFromView(MarkupModel markupModel)
        {
            // If the markup is not in the list, Remove does nothing, but the markup is still
            // unlinked from this view and removed from its display.
            MarkupModels.Remove(markupModel);
            markupModel.RemoveUserView(this);
            ConnectedViews.ForEach(markupModel.RemoveFromView);
        }

        // <summary>
        // Update the markup that is connected to this view
        // </summary>
        public void UpdateMarkups()
        {
            // Refreshes the markups in every view currently connected to this item.
            ConnectedViews.ForEach(graphics3DView => graphics3DView.UpdateMarkups());
        }

        // <summary>
        // Gets called when user views is created, assigns the user view group and creates a new list of its markup
        // </summary>
        // <param name="userViewFactory">The factory holding the user view data, the graphics model and the parent user view group</param>
        public UserViewItemModel(UserViewFactory userViewFactory)
            : base(userViewFactory.UserViewData, userViewFactory.Graphics3DModel)
        {
            // This is the same UserViewData instance handed to the base constructor, so both
            // levels share one data object.
            ViewData = userViewFactory.UserViewData;
            UserViewGroupModel = userViewFactory.UserViewGroupModel;
            // This is the only place the list is set, so the methods above can rely on it
            // existing.
            MarkupModels = new List<MarkupModel>();
        }
        
        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~UserViewItemModel()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already marked the item disposed, so the finalizer is suppressed
            // and never runs a second time.
            GC.SuppressFinalize(this);
        }
    }
}
