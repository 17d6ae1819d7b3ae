/*
 * Keeps one HPS model that holds per-surface shell geometry for a wall thickness analysis, and
 * ties its lifetime to the views that show it. Shells are created or copied into GUID-named
 * subsegments of the model's segment, recorded per surface, and added to the owning
 * Graphics3DModel's KeysWithoutComponents set. ShowInView counts distinct views through
 * UsingsCounter. While that count is above zero, every CAD model item owning a recorded surface
 * has its WallThicknessAnalysisCounter raised by one. When the count returns to zero, the shells
 * are unregistered, those counters are lowered and the instance disposes itself, which deletes the
 * HPS model and drops it from the ID lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Analysis
{
    /// <summary>
    /// Class WallThicknessAnalysisGraphicsModel is a graphics model that is used for wall thickness analysis of surfaces.
    /// </summary>
    public class WallThicknessAnalysisGraphicsModel : IDisposable, IAnalysisGraphicsModel
    {
        private readonly Graphics3DModel _graphics3DModel;
        /// <summary>
        /// Indexes of the views this model is shown in. A view adds to UsingsCounter only when its
        /// index is newly added, so showing it twice in one view counts once.
        /// </summary>
        private HashSet<int> _logicalYOrientedGraphics3DViewIndexes;
        private bool _disposed;
        /// <summary>
        /// Number of distinct views showing this model; it is changed only through UsingsCounter,
        /// so the CAD model counters and disposal follow it.
        /// </summary>
        private int _usingsCounter;
        /// <summary>
        /// A dictionary containing the "surface key to shell key" pairs for this graphics model.
        /// </summary>
        private Dictionary<SurfaceItemModel, ShellKey> _surfaceShellKeysBySurfaceAssemblyItemModels;
        /// <summary>
        /// A hash set containing the "CAD model" items for this graphics model.
        /// </summary>
        private HashSet<CADModelItemModel> _cadModelShellKeysByCADModelAssemblyItemModels;
        private string _id;
        private Model _model;
        private SegmentKey _modelSegmentKey;
        private AnalysisUserViewData _analysisUserViewData;
        /// <summary>
        /// Null until an average thickness is assigned.
        /// </summary>
        private double? _averageThickness;

        /// <summary>
        /// The ID of the wall thickness analysis graphics model.
        /// </summary>
        public string ID
        {
            get { return _id; }
            private set 
            { 
                _id = value;
            }
        }

        /// <summary>
        /// The underlying model of the wall thickness analysis graphics model.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            private set
            {
                _model = value;
            }
        }

        /// <summary>
        /// The model segment key of the wall thickness analysis graphics model.
        /// </summary>
        public SegmentKey ModelSegmentKey
        {
            get { return _modelSegmentKey; }
            private set
            {
                _modelSegmentKey = value;
            }
        }

        public AnalysisUserViewData AnalysisUserViewData
        {
            get { return _analysisUserViewData; }
            set
            {
                _analysisUserViewData = value;
            }
        }

        public double? AverageThickness
        {
            get { return _averageThickness; }
            set
            {
                _averageThickness = value;
            }
        }

        public bool IsAverageThicknessCalculated
        {
            // Counts as calculated as soon as any non-null value is assigned, zero included.
            get { return AverageThickness.HasValue; }
        }

        /// <summary>
        /// Setting this drives the instance's lifetime. A change away from zero raises the counter
        /// of every recorded CAD model item, and a change to zero unregisters all shells, lowers
        /// those counters and disposes the instance. For example, showing in views 0 and 2 gives 2,
        /// and hiding both brings it back to 0, which deletes the HPS model.
        /// </summary>
        public int UsingsCounter
        {
            get
            {
                return _usingsCounter;
            }
            set
            {
                // Assigning the current value does nothing, so the counters are not raised or
                // lowered twice.
                if(_usingsCounter != value)
                {
                    if(_usingsCounter == 0)
                    {
                        UpdateUsedCADModelItemModels();
                    }
                    _usingsCounter = value;
                    // After the Dispose below, Model and ID are null and the instance is gone from
                    // WallThicknessAnalysisGraphicsModelsByID.
                    if (_usingsCounter == 0)
                    {
                        foreach (ShellKey shellKey in _surfaceShellKeysBySurfaceAssemblyItemModels.Values)
                        {
                            _graphics3DModel.KeysWithoutComponents.Remove(shellKey);
                        }
                        foreach (CADModelItemModel cadModelItemModel in _cadModelShellKeysByCADModelAssemblyItemModels)
                        {
                            cadModelItemModel.WallThicknessAnalysisCounter--;
                        }
                        Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Reclaims the memory that the current wall thickness analysis graphics model occupies.
        /// </summary>
        /// <param name="disposing">The boolean that states whether the derived class releases the resources of its managed code.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the HPS model is deleted only once.
            if(_disposed)
            {
                return;
            }
            // The finalizer passes false, so only an explicit Dispose removes the ID entry and
            // deletes the HPS model; the finalizer just marks the instance disposed.
            if(disposing)
            {
                _graphics3DModel.WallThicknessAnalysisGraphicsModelsByID.Remove(ID);
                Model.Delete();
                Model.Dispose();
                Model = null;
                ID = null;
            }
            _disposed = true;
        }

        /// <summary>
        /// Shows or hides the model in one view, identified by its Index. Only a real change to the
        /// index set moves UsingsCounter, so hiding in a view that never showed it does nothing,
        /// and hiding in the last view disposes this instance.
        /// </summary>
        public void ShowInView(Graphics3DView graphics3DView, bool show)
        {
            if(show)
            {
                if(_logicalYOrientedGraphics3DViewIndexes.Add(graphics3DView.Index))
                {
                    UsingsCounter++;
                }
            }
            else
            {
                if(_logicalYOrientedGraphics3DViewIndexes.Remove(graphics3DView.Index))
                {
                    UsingsCounter--;
                }
            }
        }

        /// <summary>
        /// Uses whichever view is selected on the owning Graphics3DModel at call time.
        /// </summary>
        public void AddToSelectedView()
        {
            ShowInView(_graphics3DModel.SelectedGraphics3DView, true);
        }

        /// <summary>
        /// Creates a placeholder shell for a surface in a new subsegment named by a fresh GUID.
        /// Vertex and face color and index interpolation are turned on there. The shell holds one
        /// face list {3, 0, 1, 2}, a count of three followed by the indices of three collinear
        /// points on the z axis. The surface is then registered through AddShellKey, which replaces
        /// any earlier shell for it.
        /// </summary>
        public ShellKey GetShellKey(SurfaceItemModel surfaceItemModel)
        {
            string key = Guid.NewGuid().ToString();
            var segmentKey = ModelSegmentKey.Subsegment(key);
            ColorInterpolationControl colorInterpolationControl = segmentKey.GetColorInterpolationControl();
            colorInterpolationControl.SetVertexColor(true);
            colorInterpolationControl.SetFaceColor(true);
            colorInterpolationControl.SetFaceIndex(true);
            colorInterpolationControl.SetVertexIndex(true);

            var shellKey = segmentKey.InsertShell(new Point[] {
                new Point(0, 0, 0),
                new Point(0, 0, 1),
                new Point(0, 0, 2)
            }, new int[] { 3, 0, 1, 2 });

            AddShellKey(surfaceItemModel, shellKey);

            return shellKey;
        }

        /// <summary>
        /// Copies an existing shell into a new GUID-named subsegment under this model, with vertex,
        /// face and edge color interpolation turned on, and registers the copy for the surface. The
        /// source shell stays in its own segment.
        /// </summary>
        public ShellKey GetShellKey(SurfaceItemModel surfaceItemModel, ShellKey shellKey)
        {
            string key = Guid.NewGuid().ToString();
            var segmentKey = ModelSegmentKey.Subsegment(key);
            ColorInterpolationControl colorInterpolationControl = segmentKey.GetColorInterpolationControl();
            colorInterpolationControl.SetVertexColor(true);
            colorInterpolationControl.SetFaceColor(true);
            colorInterpolationControl.SetEdgeColor(true);

            var shellKeyCopy = new ShellKey(shellKey.CopyTo(segmentKey));

            AddShellKey(surfaceItemModel, shellKeyCopy);

            return shellKeyCopy;
        }

        /// <summary>
        /// Makes shellKey the surface's current shell and adds it to KeysWithoutComponents.
        /// </summary>
        public void AddShellKey(SurfaceItemModel surfaceItemModel, ShellKey shellKey)
        {
            ShellKey previousShellKey;
            // A surface seen before just swaps its shell: the old key leaves
            // KeysWithoutComponents, and its CAD model item has already been recorded.
            if (_surfaceShellKeysBySurfaceAssemblyItemModels.TryGetValue(surfaceItemModel, out previousShellKey))
            {
                _graphics3DModel.KeysWithoutComponents.Remove(previousShellKey);
            }
            else
            {
                // A newly recorded CAD model item is counted at once only while the model is in
                // use. Otherwise UpdateUsedCADModelItemModels counts it when UsingsCounter leaves
                // zero, so each item is raised once per in-use period.
                if (_cadModelShellKeysByCADModelAssemblyItemModels.Add(surfaceItemModel.CADModelItemModel) && _usingsCounter > 0)
                {
                    surfaceItemModel.CADModelItemModel.WallThicknessAnalysisCounter++;
                }
            }
            _surfaceShellKeysBySurfaceAssemblyItemModels[surfaceItemModel] = shellKey;
            _graphics3DModel.KeysWithoutComponents.Add(shellKey);
        }

        /// <summary>
        /// Raises the counter of each recorded CAD model item by one. UsingsCounter calls this when
        /// leaving zero, and the matching decrements happen when it returns to zero.
        /// </summary>
        public void UpdateUsedCADModelItemModels()
        {
            if (_cadModelShellKeysByCADModelAssemblyItemModels.Count == 0)
            {
                return;
            }
            foreach (CADModelItemModel cadModelItemModel in _cadModelShellKeysByCADModelAssemblyItemModels)
            {
                cadModelItemModel.WallThicknessAnalysisCounter++;
            }
        }

        /// <summary>
        /// Drops the surface's entry only if it still maps to this exact shell, so an outdated key
        /// does not remove a newer replacement. The given key leaves KeysWithoutComponents in
        /// either case, and the CAD model item set is not changed.
        /// </summary>
        public void RemoveShellKey(SurfaceItemModel surfaceItemModel, ShellKey shellKey)
        {
            ShellKey _shellKey;
            if (_surfaceShellKeysBySurfaceAssemblyItemModels.TryGetValue(surfaceItemModel, out _shellKey) && _shellKey == shellKey)
            {
                _surfaceShellKeysBySurfaceAssemblyItemModels.Remove(surfaceItemModel);
            }
            _graphics3DModel.KeysWithoutComponents.Remove(shellKey);
        }

        /// <summary>
        /// Reclaims the memory that the current wall thickness analysis graphics model occupies.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization stops the finalizer from running Dispose(false) after
            // cleanup has already run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Wraps a given model and ID. Unlike the other constructors, this one does not add itself
        /// to WallThicknessAnalysisGraphicsModelsByID.
        /// </summary>
        public WallThicknessAnalysisGraphicsModel(Graphics3DModel graphics3DModel, string id, Model model)
        {
            _graphics3DModel = graphics3DModel;
            ID = id;
            Model = model;
            ModelSegmentKey = model.GetSegmentKey();

            _logicalYOrientedGraphics3DViewIndexes = new HashSet<int>();
            _surfaceShellKeysBySurfaceAssemblyItemModels = new Dictionary<SurfaceItemModel, ShellKey>();
            _cadModelShellKeysByCADModelAssemblyItemModels = new HashSet<CADModelItemModel>();
            AnalysisUserViewData = new AnalysisUserViewData
            {
                ColorBar = new ColorBarAnalysisData(_graphics3DModel.WallThicknessAnalysisModel)
            };
        }

        /// <summary>
        /// Creates a fresh HPS model, gives it a new GUID ID and registers it under that ID on the
        /// owning Graphics3DModel.
        /// </summary>
        public WallThicknessAnalysisGraphicsModel(Graphics3DModel graphics3DModel)
        {
            _graphics3DModel = graphics3DModel;
            ID = Guid.NewGuid().ToString();
            Model = Factory.CreateModel();
            ModelSegmentKey = Model.GetSegmentKey();

            _logicalYOrientedGraphics3DViewIndexes = new HashSet<int>();
            _graphics3DModel.WallThicknessAnalysisGraphicsModelsByID.Add(ID, this);
            _surfaceShellKeysBySurfaceAssemblyItemModels = new Dictionary<SurfaceItemModel, ShellKey>();
            _cadModelShellKeysByCADModelAssemblyItemModels = new HashSet<CADModelItemModel>();
            AnalysisUserViewData = new AnalysisUserViewData
            {
                ColorBar = new ColorBarAnalysisData(graphics3DModel.WallThicknessAnalysisModel)
            };
        }

        /// <summary>
        /// Builds a copy of the analysis held by the geometry data. It keeps the same owner but
        /// gets a new model and ID, and for each surface of the source it copies that surface's
        /// ReplacementEntity shell, looked up in AssemblyItemStatesByAssemblyItemModel.
        /// </summary>
        public WallThicknessAnalysisGraphicsModel(WallThicknessAnalysisGeometryData wallThicknessAnalysisGeometryData)
        {
            WallThicknessAnalysisGraphicsModel wallThicknessAnalysisGraphicsModel = 
                wallThicknessAnalysisGeometryData.WallThicknessAnalysisGraphicsModel;

            _graphics3DModel = wallThicknessAnalysisGraphicsModel._graphics3DModel;
            ID = Guid.NewGuid().ToString();
            Model = Factory.CreateModel();
            ModelSegmentKey = Model.GetSegmentKey();

            _logicalYOrientedGraphics3DViewIndexes = new HashSet<int>();
            _graphics3DModel.WallThicknessAnalysisGraphicsModelsByID.Add(ID, this);
            _surfaceShellKeysBySurfaceAssemblyItemModels = new Dictionary<SurfaceItemModel, ShellKey>();
            _cadModelShellKeysByCADModelAssemblyItemModels = new HashSet<CADModelItemModel>();
            // UsingsCounter is still zero here, so these copies record their CAD model items
            // without raising the counters until the copy is first shown.
            foreach (var assemblyItemModelWithModelReference in wallThicknessAnalysisGraphicsModel._surfaceShellKeysBySurfaceAssemblyItemModels)
            {
                AssemblyItemState assemblyItemState = wallThicknessAnalysisGeometryData.AssemblyItemStatesByAssemblyItemModel
                    [assemblyItemModelWithModelReference.Key];
                ShellKey shellKey = assemblyItemState.ReplacementEntity as ShellKey;
                GetShellKey(assemblyItemModelWithModelReference.Key, shellKey);
            }
            // User view settings are copied from the source, but the color bar is rebuilt against
            // the owner's WallThicknessAnalysisModel rather than shared.
            AnalysisUserViewData = new AnalysisUserViewData(wallThicknessAnalysisGraphicsModel.AnalysisUserViewData)
            {
                ColorBar = new ColorBarAnalysisData(_graphics3DModel.WallThicknessAnalysisModel)
            };
        }

        /// <summary>
        /// Dispose at destruction of the wall thickness analysis graphics model.
        /// </summary>
        ~WallThicknessAnalysisGraphicsModel()
        {
            Dispose(false);
        }
    }
}
