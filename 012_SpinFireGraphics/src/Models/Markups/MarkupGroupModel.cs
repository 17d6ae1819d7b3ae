/*
 * Holds the markups of one group in an observable list and exposes them read-only. It also derives
 * cached and observable views of the members that are coordinate systems. Adding a markup raises
 * MarkupAdded and then adds the markup's children recursively. Deleting removes the markup's
 * graphics before it leaves the list. Lookups and view-size updates walk the list in insertion
 * order.
 */
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace SpinFire.Graphics.Models.Markups
{
    public abstract class MarkupGroupModel
    {
        #region Private

        private readonly ObservableCollection<MarkupModel> _markupModelList;
        private EventHandler<MarkupEventArgs> _onMarkupAdded;

        #endregion

        #region Properties

        public event EventHandler<MarkupEventArgs> MarkupAdded
        {
            add => _onMarkupAdded += value;
            remove => _onMarkupAdded -= value;
        }

        public GraphicsModel GraphicsModel { get; private set; } = null;

        public ReadOnlyObservableCollection<MarkupModel> MarkupModels { get; } = null;

        public ObservableCache<IList<MarkupModel>> MarkupModelsCell { get; } = null;

        public ObservableCache<IList<CoordinateSystemModel>> CoordinateSystemsCache { get; } = null;

        public IObservable<IList<CoordinateSystemModel>> CoordinateSystems { get; } = null;

        public int MarkupIndex { get; set; } = 0;

        public virtual string Name { get; } = null;

        public GroupType Type { get; private set; } = GroupType.None;

        #endregion

        #region Methods

        /// <summary>
        /// Children are added after their parent, each raising its own MarkupAdded event, so a
        /// parent always comes before its descendants in the list.
        /// </summary>
        public void AddMarkupModel(MarkupModel markupModel)
        {
            _markupModelList.Add(markupModel);
            _onMarkupAdded?.Invoke(this, new MarkupEventArgs(markupModel));
            var children = markupModel.GetChildren();
            if (children != null)
            {
                children.ForEach(AddMarkupModel);
            }
        }

        public void DeleteMarkupModel(MarkupModel markupModel)
        {
            // Graphics are removed before the markup leaves the list, and listeners are notified
            // last. Children are not removed here.
            markupModel.DeleteGraphicsModels();
            _markupModelList.Remove(markupModel);
            markupModel.NotifyOfMarkupDeleted();
        }

        public void ViewSizeChanged(GraphicsView graphicsView)
        {
            foreach (var markupModel in MarkupModels)
            {
                markupModel.ViewSizeChanged(graphicsView);
            }
        }

        public MarkupModel FindMarkup(HPS.SegmentKey segmentKey)
        {
            // Returns the first markup in list order that owns the segment, or null if none does.
            foreach (var markupModel in MarkupModels)
            {
                if (markupModel.HasMarkupSegment(segmentKey))
                {
                    return markupModel;
                }
            }
            return null;
        }

        #endregion

        #region Constructors

        protected MarkupGroupModel(GroupType groupType, GraphicsModel graphicsModel)
        {
            GraphicsModel = graphicsModel;
            _markupModelList = new ObservableCollection<MarkupModel>();
            MarkupIndex = 0;
            Type = groupType;
            MarkupModelsCell = _markupModelList.ToCache();
            // Recomputed from MarkupModelsCell, so it changes whenever the list changes.
            CoordinateSystemsCache = MarkupModelsCell.Select<IList<CoordinateSystemModel>>(x => x.OfType<CoordinateSystemModel>().ToList());
            // Built from a separate observable over the same list, independent of
            // CoordinateSystemsCache.
            CoordinateSystems = _markupModelList.ToObservableList().Cache(ms => ms.Select(markups => markups.OfType<CoordinateSystemModel>().ToList()));

            // Seeded with the list as it stands here, which is empty, and then fed each value
            // published by CoordinateSystemsCache.
            var coordinateSystemsSubject = new BehaviorSubject<IList<CoordinateSystemModel>>(_markupModelList.OfType<CoordinateSystemModel>().ToList());
            CoordinateSystemsCache.Subscribe(coordinateSystemsSubject.OnNext);
            MarkupModels = new ReadOnlyObservableCollection<MarkupModel>(_markupModelList);
        }

        #endregion
    }
}
