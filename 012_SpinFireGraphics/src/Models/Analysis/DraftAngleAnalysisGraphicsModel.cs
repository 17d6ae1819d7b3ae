/*
 * Keeps a draft-angle analysis overlay: one HPS model holding a copy of each analysed surface's
 * geometry, which is shown in a set of 3D views. ShowInView counts distinct views through
 * ViewsCounter. When that count leaves zero, every shell is registered in the owner's
 * KeysWithoutComponents and every owning part's DraftAngleAnalysisCounter is raised. When the
 * count returns to zero, that is undone and the object disposes itself, which unregisters it from
 * DraftAngleAnalysisGraphicsModelsByID and deletes the model. Shells come from GetShellKey, which
 * copies the surface's own key, from AddShellKey, or from the copy constructor.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using System;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Analysis
{
    public class DraftAngleAnalysisGraphicsModel : IDisposable, IAnalysisGraphicsModel
    {
#pragma warning disable IDE1006 // Naming Styles
        private readonly Graphics3DModel _graphics3DModel;
        /// <summary>
        /// View indices currently showing this analysis; the set keeps repeated show or hide calls
        /// for one view from changing the count twice.
        /// </summary>
        private readonly HashSet<int> _processedViews;

        private bool _disposed;
        private int _viewsCounter;
        /// <summary>
        /// One shell per surface; a second AddShellKey for the same surface is a no-op.
        /// </summary>
        private Dictionary<SurfaceItemModel, ShellKey> _shellKeysBySurfaceItemModel;

        /// <summary>
        /// Parts owning the mapped surfaces, each counted once toward its
        /// DraftAngleAnalysisCounter.
        /// </summary>
        private HashSet<CADModelItemModel> _CADModelItemModels;
#pragma warning restore IDE1006 // Naming Styles

        #region PROPERTIES

        public string ID { get; private set; }
        public Model Model { get; private set; }
        public SegmentKey ModelSegmentKey { get; private set; }
        public AnalysisUserViewData AnalysisUserViewData { get; set; }
        /// <summary>
        /// Example: views 2 and 5 shown gives 0→1→2, with registration only at 0→1; hiding both
        /// gives 2→1→0, and at 0 the shells are unregistered, the part counters are lowered and the
        /// object is disposed.
        /// </summary>
        public int ViewsCounter 
        { 
            get => _viewsCounter; 
            set
            {
                if (_viewsCounter != value)
                {
                    // Registering only when leaving zero keeps the part counters from being raised
                    // again for extra views.
                    if (_viewsCounter == 0)
                    {
                        UpdateUsedCADModelItemModels();
                    }

                    _viewsCounter = value;

                    // After this branch the instance is disposed, and its Model is null.
                    if (_viewsCounter == 0)
                    {
                        foreach (var shellKey in _shellKeysBySurfaceItemModel.Values)
                            _graphics3DModel.KeysWithoutComponents.Remove(shellKey);

                        foreach (var item in _CADModelItemModels)
                            item.DraftAngleAnalysisCounter--;

                        Dispose();
                    }
                }
            } 
        }
        
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Used for deserialization
        /// </summary>
        public DraftAngleAnalysisGraphicsModel(Graphics3DModel graphics3DModel, string id, Model model)
        {
            // Adopts a given model and ID without entering DraftAngleAnalysisGraphicsModelsByID;
            // no shells are recorded.
            _graphics3DModel = graphics3DModel;
            
            ID = id;
            Model = model;
            ModelSegmentKey = model.GetSegmentKey();

            _processedViews = new HashSet<int>();

            _shellKeysBySurfaceItemModel = new Dictionary<SurfaceItemModel, ShellKey>();
            _CADModelItemModels = new HashSet<CADModelItemModel>();

            AnalysisUserViewData = new AnalysisUserViewData
            {
                ColorBar = new ColorBarAnalysisData(graphics3DModel.DraftAngleAnalysisModel)
            };
        }

        /// <summary>
        /// Starts with an empty model and a new GUID ID, and registers this instance under that ID.
        /// </summary>
        public DraftAngleAnalysisGraphicsModel(Graphics3DModel graphics3DModel)
        {
            _graphics3DModel = graphics3DModel;
            
            ID = Guid.NewGuid().ToString();

            Model = Factory.CreateModel();
            ModelSegmentKey = Model.GetSegmentKey();

            _processedViews = new HashSet<int>();

            _graphics3DModel.DraftAngleAnalysisGraphicsModelsByID.Add(ID, this);
            
            _shellKeysBySurfaceItemModel = new Dictionary<SurfaceItemModel, ShellKey>();
            _CADModelItemModels = new HashSet<CADModelItemModel>();

            AnalysisUserViewData = new AnalysisUserViewData
            {
                ColorBar = new ColorBarAnalysisData(graphics3DModel.DraftAngleAnalysisModel)
            };
        }

        /// <summary>
        /// Produces a separate instance with its own ID and model that holds copies of the source's
        /// shells.
        /// </summary>
        public DraftAngleAnalysisGraphicsModel(DraftAngleAnalysisGraphicsModel draftAngleAnalysisGraphicsModel)
        {
            _graphics3DModel = draftAngleAnalysisGraphicsModel._graphics3DModel;

            ID = Guid.NewGuid().ToString();

            Model = Factory.CreateModel();
            ModelSegmentKey = Model.GetSegmentKey();

            _processedViews = new HashSet<int>();

            _graphics3DModel.DraftAngleAnalysisGraphicsModelsByID.Add(ID, this);

            _shellKeysBySurfaceItemModel = new Dictionary<SurfaceItemModel, ShellKey>();
            _CADModelItemModels = new HashSet<CADModelItemModel>();

            // Each source shell gets its own GUID-named subsegment. With the count at 0,
            // AddShellKey here only records the shell and its part.
            foreach (var kvp in draftAngleAnalysisGraphicsModel._shellKeysBySurfaceItemModel)
            {
                string subsegmentKeysPath = Guid.NewGuid().ToString();
                SegmentKey segmentKey = ModelSegmentKey.Subsegment(subsegmentKeysPath);

                segmentKey.GetColorInterpolationControl()
                    .SetVertexColor(true)
                    .SetFaceColor(true)
                    .SetEdgeColor(true);

                ShellKey shellKey = new ShellKey(kvp.Value.CopyTo(segmentKey));

                AddShellKey(kvp.Key, shellKey);
            }

            // The user view data is copied from the source, then given a new colour bar bound to
            // DraftAngleAnalysisModel.
            AnalysisUserViewData = new AnalysisUserViewData(draftAngleAnalysisGraphicsModel.AnalysisUserViewData)
            {
                ColorBar = new ColorBarAnalysisData(_graphics3DModel.DraftAngleAnalysisModel)
            };
        }

        #endregion

        #region IMPLEMENTATION

        #region DISPOSABLE

        /// <summary>
        /// A second call returns at once. The finalizer path (disposing false) leaves the registry
        /// and the HPS model alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _graphics3DModel.DraftAngleAnalysisGraphicsModelsByID.Remove(ID);

                Model.Delete();
                Model.Dispose();
                Model = null;

                ID = null;
            }

            _disposed = true;
        }
        #region IAnalysisGraphicsModel implementation

        /// <summary>
        /// A view index is counted only on its first show and uncounted only if it was shown.
        /// </summary>
        public void ShowInView(Graphics3DView graphics3DView, bool show)
        {
            if (show)
            {
                if (_processedViews.Add(graphics3DView.Index))
                    ViewsCounter++;
            }
            else
            {
                if (_processedViews.Remove(graphics3DView.Index))
                    ViewsCounter--;
            }
        }

        public void AddToSelectedView()
        {
            ShowInView(_graphics3DModel.SelectedGraphics3DView, true);
        }

        #endregion

        /// <summary>
        /// Lazily creates the shell for a surface the first time it is requested.
        /// </summary>
        public ShellKey GetShellKey(SurfaceItemModel surfaceItemModel)
        {
            if (_shellKeysBySurfaceItemModel.TryGetValue(surfaceItemModel, out ShellKey shellKey))
                return shellKey;
            else
            {
                return CreateShellKey(surfaceItemModel);
            }
        }

        private ShellKey CreateShellKey(SurfaceItemModel surfaceItemModel)
        {
            string subsegmentKeysPath = Guid.NewGuid().ToString();
            SegmentKey segmentKey = ModelSegmentKey.Subsegment(subsegmentKeysPath);

            segmentKey.GetColorInterpolationControl()
                .SetVertexColor(true)
                .SetFaceColor(true)
                .SetEdgeColor(true);

            // The shell is a copy of the surface's own geometry, placed under a uniquely named
            // subsegment of this model.
            ShellKey shellKey = new ShellKey(surfaceItemModel.Key.CopyTo(segmentKey));

            AddShellKey(surfaceItemModel, shellKey);

            return shellKey;
        }

        /// <summary>
        /// When shown, the shell is registered and a newly seen part's counter is raised at once;
        /// when hidden, UpdateUsedCADModelItemModels does this later.
        /// </summary>
        public void AddShellKey(SurfaceItemModel surfaceItemModel, ShellKey shellKey)
        {
            if (!_shellKeysBySurfaceItemModel.ContainsKey(surfaceItemModel))
            {
                _shellKeysBySurfaceItemModel.Add(surfaceItemModel, shellKey);
                bool isNewPart = _CADModelItemModels.Add(surfaceItemModel.CADModelItemModel);

                if (_viewsCounter > 0)
                {
                    if (isNewPart)
                        surfaceItemModel.CADModelItemModel.DraftAngleAnalysisCounter++;

                    _graphics3DModel.KeysWithoutComponents.Add(shellKey);
                }
            }
        }

        /// <summary>
        /// Returns early when no parts are recorded; otherwise raises each part counter and
        /// registers each shell.
        /// </summary>
        public void UpdateUsedCADModelItemModels()
        {
            if (_CADModelItemModels.Count == 0)
                return;

            foreach (var item in _CADModelItemModels)
                item.DraftAngleAnalysisCounter++;

            foreach (var shellKey in _shellKeysBySurfaceItemModel.Values)
                _graphics3DModel.KeysWithoutComponents.Add(shellKey);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reached only when Dispose was skipped; it sets the flag and leaves HPS objects
        /// untouched.
        /// </summary>
        ~DraftAngleAnalysisGraphicsModel()
        {
            Dispose(false);
        }
        #endregion

        #endregion
    }
}
