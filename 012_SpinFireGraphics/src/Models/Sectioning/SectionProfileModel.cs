/*
 * Builds and manages the graphics of one section profile: a root HPS segment with the cut outline
 * as lines and the filled area as a shell, plus the SectionProfileData that stores it. One
 * constructor rebuilds the segment from stored data and relinks saved user views by id. The other
 * reads line points from freshly cut geometry, computes area properties along the section plane's
 * axes and fills a new data record. The segment shows in a graphics view only while that view's
 * slot in a per-view include array holds a key; ShowInView and DeleteKeys manage those slots.
 */
using HPS;

using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Sectioning;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;

using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Models.Sectioning
{
    public class SectionProfileModel
    {
        private SectionProfileData _sectionProfileData;
        public SectionProfileData SectionProfileData
        {
            get { return _sectionProfileData; }
            private set { _sectionProfileData = value; }
        }

        private List<SectionProfilesViewItemModel> _userViews;
        public List<SectionProfilesViewItemModel> SectionProfilesViewItemModels
        {
            get { return _userViews; }
            private set { _userViews = value; }
        }

        private AreaProperties _areaProperties;
        public AreaProperties AreaProperties
        {
            get { return _areaProperties; }
            private set { _areaProperties = value; }
        }

        public string Name => SectionProfileData.Name;
        /// <summary>
        /// Reads AreaProperties, so it is valid only after a constructor has set it; unit
        /// formatting is left to the graphics model.
        /// </summary>
        public string FormattedArea => _graphicsModel.GetDisplayArea(AreaProperties.Area, true, true);

        public string FormattedPerimeter => _graphicsModel.GetDisplayLength(AreaProperties.Perimeter, true, true);

        public string FormattedCentroid => _graphicsModel.GetDisplayPoint(AreaProperties.Centroid.ToHpsPoint(), false);

        private HPS.SegmentKey _segmentKey;
        public HPS.SegmentKey SegmentKey
        {
            get { return _segmentKey; }
            private set { _segmentKey = value; }
        }

        /// <summary>
        /// Child of the root segment holding the filled shell; in the cut-geometry constructor it
        /// stays null when no point or face list was computed.
        /// </summary>
        private HPS.SegmentKey _shellSegment;
        private Graphics3DModel _graphicsModel;
        /// <summary>
        /// One include slot per graphics view, indexed by Graphics3DView.Index; a non-null entry
        /// means the profile is drawn in that view.
        /// </summary>
        private HPS.IncludeKey[] _includes;

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Setting the current value again does nothing, so no material change is made.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    // Selected profiles take the shared highlight colour, and deselecting restores
                    // the profile's own stored colour, for faces and lines alike.
                    HPS.RGBAColor color = ColorUtilities.RGBAColorFromColor(_isSelected ? _graphicsModel.HighlightColor : SectionProfileData.Color);

                    SegmentKey.GetMaterialMappingControl()
                        .SetFaceColor(color)
                        .SetLineColor(color);
                }
            }
        }

        public bool IsVisible
        {
            get { return SectionProfileData.IsVisible; }
            set
            {
                // The flag is stored on the data as well as the segment, so the choice persists
                // with the profile; the canvas is redrawn only when the value actually changes.
                if (value != SectionProfileData.IsVisible)
                {
                    SectionProfileData.IsVisible = value;

                    SegmentKey.GetVisibilityControl()
                        .SetFaces(value).SetLines(value);

                    _graphicsModel.UpdateCanvas();
                }
            }
        }

        public HPS.Vector XAxis => SectionProfileData.XAxis.ToHpsVector();
        public HPS.Vector YAxis => SectionProfileData.YAxis.ToHpsVector();


        /// <summary>
        /// Looks up a public property by name through reflection; an unknown name yields null
        /// instead of throwing.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            System.Reflection.PropertyInfo propertyInfo = this.GetType().GetProperty(propertyName);
            return propertyInfo?.GetValue(this, null);
        }

        /// <summary>
        /// Creates a new section profile from the data provided.
        /// </summary>
        /// <param name="sectionProfileData"></param>
        /// <param name="graphics3DModel"></param>
        public SectionProfileModel(SectionProfileData sectionProfileData, Graphics3DModel graphics3DModel)
        {
            SectionProfileData = sectionProfileData;
            _graphicsModel = graphics3DModel;
            _isSelected = false;
            // Slots start empty, so a new profile is not shown in any view until ShowInView is
            // called.
            _includes = new HPS.IncludeKey[_graphicsModel.MaxNumberOfGraphicsViews];
            RGBAColor rgbaColor = ColorUtilities.RGBAColorFromColor(sectionProfileData.Color);
            SectionProfilesViewItemModels = new List<SectionProfilesViewItemModel>();
            double area = (float)SectionProfileData.Area;
            double perimeter = (float)SectionProfileData.Perimeter;
            AreaProperties = new AreaProperties(area, perimeter, SectionProfileData.Centroid, SectionProfileData.SegmentPoints.ToList(), SectionProfileData.SegmentCounts.ToList(), SectionProfileData.ShellPointList.ToList(), SectionProfileData.ShellFaceList.ToList());
            SegmentKey = HPS.Database.CreateRootSegment();
            // Tags the root segment with the section-profile signature under user-data index zero.
            SegmentKey.SetUserData(IntPtr.Zero, SectionPlanes.SectionProfileSignature);
            SegmentKey.GetVisibilityControl()
                .SetFaces(true)
                .SetLines(true);
            SegmentKey.GetSelectabilityControl().SetFaces(HPS.Selectability.Value.On).SetLines(HPS.Selectability.Value.On);
            SegmentKey.GetMaterialMappingControl()
                .SetFaceColor(rgbaColor)
                .SetLineColor(rgbaColor);
            SegmentKey lineSegment = SegmentKey.Subsegment();
            int currentIndex = 0;
            // SegmentPoints is one flat list, and each count takes the next run of points as one
            // polyline. For example, counts [3, 2] over five points draw points 0–2, then points
            // 3–4. If the counts add up to more than the number of points, GetRange throws.
            foreach (int count in SectionProfileData.SegmentCounts)
            {
                lineSegment.InsertLine(SectionProfileData.SegmentPoints.ToList().GetRange(currentIndex, count).ToHpsPoints());
                currentIndex += count;
            }
            _shellSegment = SegmentKey.Subsegment();
            _shellSegment.InsertShell(SectionProfileData.ShellPointList.ToHpsPoints(), SectionProfileData.ShellFaceList);

            foreach (var view in SectionProfileData.Views)
            {
                var guid = Guid.Parse(view);
                // First throws when no user view has the stored id; a match that is not a
                // SectionProfilesViewItemModel becomes null through the cast, and AddUserView
                // ignores null.
                var modelItem = graphics3DModel.Views3DModel.UserViewGroupModel.GetViewItemModels().First(a => a.ViewData is UserViewData && ((UserViewData)a.ViewData).ViewId == guid);
                // False keeps AddUserView from adding this id again to the Views list that is
                // being enumerated here.
                this.AddUserView(modelItem as SectionProfilesViewItemModel, false);
            }
        }

        /// <summary>
        /// Creates a section profile from the data provided.
        /// </summary>
        /// <param name="cutGeometry"></param>
        /// <param name="sectionPlane"></param>
        /// <param name="itemName"></param>
        /// <param name="color"></param>
        public SectionProfileModel(HPS.SegmentKey cutGeometry, SectionPlaneGraphicsModel sectionPlane, string itemName, System.Windows.Media.Color color, Graphics3DModel graphics3DModel)
        {
            _graphicsModel = graphics3DModel;
            _isSelected = false;
            _includes = new HPS.IncludeKey[_graphicsModel.MaxNumberOfGraphicsViews];
            RGBAColor rgbaColor = ColorUtilities.RGBAColorFromColor(color);
            SectionProfilesViewItemModels = new List<SectionProfilesViewItemModel>();
            SegmentKey = HPS.Database.CreateRootSegment();
            SegmentKey.SetUserData(IntPtr.Zero, SectionPlanes.SectionProfileSignature);
            SegmentKey.GetVisibilityControl()
                .SetFaces(true)
                .SetLines(true);
            SegmentKey.GetSelectabilityControl().SetFaces(HPS.Selectability.Value.On).SetLines(HPS.Selectability.Value.On);
            SegmentKey.GetMaterialMappingControl()
                .SetFaceColor(rgbaColor)
                .SetLineColor(rgbaColor);
            // The cut geometry is included rather than copied, so the area computation on
            // SegmentKey below reaches its lines through this include.
            SegmentKey.IncludeSegment(cutGeometry);
            Math3DUtilities.ExplodePolylines(cutGeometry);
            List<Point> points = new List<Point>();
            List<int> counts = new List<int>();
            SearchResults results;
            // The search runs over the subsegments of cutGeometry after ExplodePolylines has been
            // called on it.
            cutGeometry.Find(HPS.Search.Type.Line, HPS.Search.Space.Subsegments, out results);
            SearchResultsIterator iter = results.GetIterator();
            while (iter.IsValid())
            {
                LineKey line = new LineKey(iter.GetItem());
                // Results whose key has type None are skipped without reading points.
                if (line?.Type() == HPS.Type.None)
                {
                    iter.Next();
                    continue;
                }
                // A count is added only when points are read, so points and counts stay in step:
                // each count is the length of the run just appended.
                if (line.ShowPoints(out Point[] linePoints))
                {
                    points.AddRange(linePoints.ToList());
                    counts.Add(linePoints.Length);
                }
                iter.Next();
            }
            iter.Dispose();
            results.Dispose();

            // Calculate the area, centroid, list of points, and list of faces with the given section plane x/y axis.
            AreaProperties = AreaProperties.ComputeAreaProperties(SegmentKey, sectionPlane.XAxis, sectionPlane.YAxis);

            // Delete all markers
            cutGeometry.Find(HPS.Search.Type.Marker, HPS.Search.Space.Subsegments, out results);
            // The markers are removed only after the area computation has run over the segment.
            iter = results.GetIterator();
            while (iter.IsValid())
            {
                iter.GetItem().Delete();
                iter.Next();
            }
            iter.Dispose();
            results.Dispose();

            // We also need to include the "shell" geometry
            var pointList = AreaProperties.PointList?.ToHpsPoints();
            var faceList = AreaProperties.FaceList?.ToArray();
            // The shell is inserted only when both the point list and the face list were produced.
            if (pointList != null && faceList != null)
            {
                _shellSegment = SegmentKey.Subsegment();
                _shellSegment.InsertShell(pointList, faceList);
            }

            SectionProfileData = new SectionProfileData()
            {
                IsVisible = true,
                Name = itemName,
                Color = color,
                SegmentPoints = points.ToPoint3Ds(),
                SegmentCounts = counts.ToArray(),
                Centroid = AreaProperties.Centroid,
                Perimeter = AreaProperties.Perimeter,
                Area = AreaProperties.Area,
                ShellPointList = pointList.ToPoint3Ds(),
                ShellFaceList = faceList,
                XAxis = sectionPlane.XAxis.ToVector3D(),
                YAxis = sectionPlane.YAxis.ToVector3D()
            };
        }

        /// <summary>
        /// Deletes all the keys associated with this section profile
        /// </summary>
        public void DeleteKeys()
        {
            // Only the per-view includes are removed; the root segment and its subsegments are
            // left as they are. Each slot is reset to null, so ShowInView can include the profile
            // again later.
            for (int i = 0; i < _includes.Length; i++)
            {
                if (_includes[i] != null)
                {
                    _includes[i].Delete();
                    _includes[i].Dispose();
                    _includes[i] = null;
                }
            }
        }

        /// <summary>
        /// Shows or hides the section profile at the provided view.
        /// </summary>
        /// <param name="graphics3DView"></param>
        /// <param name="show"></param>
        public void ShowInView(Graphics3DView graphics3DView, bool show)
        {
            // The index must be below MaxNumberOfGraphicsViews, or the array access throws.
            int viewIndex = graphics3DView.Index;
            HPS.IncludeKey include = _includes[viewIndex];
            // Only two cases act: hiding an included profile and showing one that is not included.
            // The other two combinations change nothing, so repeated calls with the same arguments
            // are harmless.
            if (include != null && !show)
            {
                include.Delete();
                include.Dispose();
                _includes[viewIndex] = null;
                return;
            }

            if (include == null && show)
            {
                _includes[viewIndex] = graphics3DView.SegmentKey.IncludeSegment(this.SegmentKey);
            }
        }

        public void AddUserView(SectionProfilesViewItemModel sectionProfilesViewItemModel, bool addToUserViewsData = true)
        {
            // A null item is ignored. Otherwise the link is recorded on both sides: the view goes
            // into this profile's list, and this profile goes into the view's list of models.
            if (sectionProfilesViewItemModel != null)
            {
                SectionProfilesViewItemModels.Add(sectionProfilesViewItemModel);
                sectionProfilesViewItemModel.SectionProfileModels.Add(this);

                // Callers that are replaying ids already in the data pass false, so the id is not
                // stored twice.
                if (addToUserViewsData)
                    SectionProfileData.Views.Add(sectionProfilesViewItemModel.ViewData.ViewId.ToString());
            }
        }
        public void RemoveUserView(SectionProfilesViewItemModel sectionProfilesViewItemModel)
        {
            // The id string has to match the form AddUserView stored, which is ViewId.ToString().
            SectionProfileData.Views.Remove(sectionProfilesViewItemModel.ViewData.ViewId.ToString());
            SectionProfilesViewItemModels.Remove(sectionProfilesViewItemModel);
        }
    }
}
