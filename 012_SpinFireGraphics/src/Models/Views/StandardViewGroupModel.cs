/*
 * Builds the standard view group from a stored standard-views definition, which the constructor
 * loads once. Each loaded item is wrapped in a graphics-side StandardViewItemModel. The wrappers
 * are kept both in the base list, in load order, and in a dictionary keyed by layout key. When
 * loading fails, the user sees an error message and a built-in default set is used instead, so the
 * group is filled either way. Later lookups work by list index or by camera direction.
 */
using System;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Utilities;

namespace SpinFire.Graphics.Models.Views
{
    public class StandardViewGroupModel : ExchangeViewGroupModel
    {
        private Dictionary<string, StandardViewItemModel> _standardViewItemModelsByLayoutKey;

        public Dictionary<string, StandardViewItemModel> StandardViewItemModelsByLayoutKey
        {
            get { return _standardViewItemModelsByLayoutKey; }
            private set { _standardViewItemModelsByLayoutKey = value; }
        }
        
        /// <summary>
        /// Loads the standard views from the Standard_views.xml and sets any camera data to the view model's data.
        /// </summary>
        private void LoadStandardViewsFromFile()
        {
            StandardViewsModel standardViewsModel;
            ErrorData errorData;
            string filepath = null;
            // The path goes in as null by ref; whatever Load leaves in it is what the failure
            // message reports.
            var succeeded = StandardViewsUtilities.Load(ref filepath, out standardViewsModel, out errorData);
            if (!succeeded)
            {
                var displayMessage = string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(), filepath);
                // When the error carries no details, the file-name message is replaced by the
                // error's own message followed by the wrong-format hint.
                if (string.IsNullOrEmpty(errorData.Details))
                {
                    displayMessage = $"{errorData.Message}{Environment.NewLine}{Application.Current.TryFindResource("WrongFileFormatOrMissingData")}";
                }
                errorData = new ErrorData(displayMessage, "");
                SpinFire.Controls.MessageBox.MessageBox.Show(errorData);
                standardViewsModel = StandardViewsUtilities.GetDefaultStandardViews();
            }

            var standardViewItemModels = 
                standardViewsModel.StandardViewItemModels
                                       .Select(standardViewItemModel => new StandardViewItemModel(standardViewItemModel)).ToArray();

            _viewItemModels = new List<ViewItemModel>(standardViewItemModels);
            // ToDictionary throws if two items share a layout key, so keys in the loaded or
            // default set must be unique.
            StandardViewItemModelsByLayoutKey = standardViewItemModels.ToDictionary(standardViewItemModel => standardViewItemModel.LayoutKey, standardViewItemModel => standardViewItemModel);
        }

        public override List<ViewItemModel> GetViewItemModels()
        {
            // Overrides the lazy base getter and returns the list filled during construction
            // rather than creating one.
            return _viewItemModels;
        }

        public ViewItemModel GetViewItemModelByDirection(Graphics3DView.CameraDirection cameraDirection)
        {
            // Returns the first item whose direction matches, or null when none does.
            return GetViewItemModels().Find(viewItemModel => viewItemModel.ViewData.CameraDirection == cameraDirection);
        }

        public Graphics3DView.CameraDirection GetCameraDirectionByViewIndex(int viewIndex)
        {
            // viewIndex is a position in load order; an index outside the list throws.
            return _viewItemModels[viewIndex].ViewData.CameraDirection;
        }

        public StandardViewItemModel GetViewItemModelByIndex(int viewIndex)
        {
            // The cast holds for items the constructor placed in the list, since all of them are
            // StandardViewItemModel instances.
            return (StandardViewItemModel)_viewItemModels[viewIndex];
        }

        public StandardViewGroupModel()
            : base(GroupType.StandardViews, Views3DModel.StandardViewsGroupName)
        {
            LoadStandardViewsFromFile();
        }
    }
}
