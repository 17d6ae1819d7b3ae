/*
 * Models one surface of a CAD sub-assembly on top of its HPS shell key. A surface shell model is
 * shared through the root item's dictionary, and the leaf geometry models found under the
 * component are built lazily. Reloading swaps in a new component, throws away the cached leaf
 * models and rebinds the shared shell to the new key. The reload callback then repaints edge
 * colours from face vertex colours and raises ComponentReloaded to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Interfaces;
using Caliburn.Micro;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// Represents an unstructured surface item within a CAD sub-assembly.
    /// </summary>
    public abstract class SurfaceItemModel : GeometryItemModel, ISurface
    {
        #region Fields
        private SurfaceShellModel _surfaceShellModel;
        private GeometryItemModel[] _geometryItemModels;
        protected bool _disposed = false;
        private EventHandler<EventArgs> _componentReloaded;
        private readonly int _surfaceCounter;
        private readonly CADSubAssemblyRootItemModel _assemblyItemModel;
        #endregion Fields

        #region Events
        public event EventHandler<EventArgs> ComponentReloaded
        {
            add
            {
                // Lock-free add: the swap only happens if no other thread replaced the delegate
                // since it was read; otherwise the loop retries with the newer value.
                EventHandler<EventArgs> previousHandler;
                EventHandler<EventArgs> current = _componentReloaded;
                do
                {
                    previousHandler = current;
                    EventHandler<EventArgs> newEventHandler = (EventHandler<EventArgs>) Delegate.Combine(previousHandler, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _componentReloaded, newEventHandler, previousHandler);
                } while (current != previousHandler);
            }
            remove
            {
                // Same compare-and-swap retry as add, so a concurrent add or remove is never lost.
                EventHandler<EventArgs> previousHandler;
                EventHandler<EventArgs> current = _componentReloaded;
                do
                {
                    previousHandler = current;
                    EventHandler<EventArgs> newEventHandler = (EventHandler<EventArgs>)Delegate.Remove(previousHandler, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _componentReloaded, newEventHandler, previousHandler);
                } while (current != previousHandler);
            }
        }
        #endregion Events

        #region Properties
        public int SurfaceCounter => _surfaceCounter;

        public CADSubAssemblyRootItemModel CADSubAssemblyRootItemModel => _assemblyItemModel;

        public SurfaceShellModel SurfaceShellModel
        {
            get
            {
                // Cached after the first call; until then the shell model is looked up by
                // PersistentKey in the root's dictionary, so items with the same persistent key
                // share one SurfaceShellModel.
                if (_surfaceShellModel == null)
                {
                    var surfaceShellKey = new HPS.ShellKey(Key);
                    if (!CADSubAssemblyRootItemModel.SurfaceShellModelsByShellKey.TryGetValue(PersistentKey,
                        out _surfaceShellModel))
                    {
                        // No entry yet, so this item becomes the shell's owner and registers it
                        // for later lookups.
                        _surfaceShellModel = new SurfaceShellModel(surfaceShellKey, this);
                        CADSubAssemblyRootItemModel.SurfaceShellModelsByShellKey.Add(PersistentKey,
                            _surfaceShellModel);
                    }
                }

                return _surfaceShellModel;
            }
        }
        #endregion Properties

        #region Private methods
        /// <summary>
        /// Depth-first walk: a subcomponent that has keys becomes a leaf model, and one without
        /// keys is descended into. Because this is a lazy iterator, nothing is built until the
        /// caller enumerates it.
        /// </summary>
        private IEnumerable<GeometryItemModel> CreateLeafLevelModelsRecursively(HPS.Component component)
        {
            HPS.Component[] subcomponents = component.GetSubcomponents();
            foreach (HPS.Component subcomponent in subcomponents)
            {
                if (subcomponent.GetKeys().Length > 0)
                {
                    yield return new GeometryItemModel(Graphics3DModel, CADModelItemModel, null, null, subcomponent,
                        Parent)
                    {
                        ExcludeFromTreeUtilitiesProcessing = true
                    };
                }
                else
                {
                    foreach (var assemblyItemModel in CreateLeafLevelModelsRecursively(subcomponent))
                    {
                        yield return assemblyItemModel;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the shell's face vertex colours onto its edge vertices over the whole point
        /// range, so edges are drawn in the face colours.
        /// </summary>
        private void UpdateRenderedCADModelColors()
        {
            var hpsShellKey = new HPS.ShellKey(Key);
            hpsShellKey.ShowPoints(out HPS.Point[] points);
            // If HPS reports no face vertex colours, the shell is left unchanged.
            if (!hpsShellKey.ShowVertexColorsByRange(0, (ulong)points.Length, HPS.Shell.Component.Faces,
                out var types, out var redColors, out var rgbaColors, out var alphas))
                return;

            // The type of the first vertex decides the path for all of them; RGBA colours are
            // converted to RGB because only RGB colours are set on the edges.
            switch (types[0])
            {
                case HPS.Material.Type.RGBColor:
                    hpsShellKey.SetVertexRGBColorsByRange(0, redColors, HPS.Shell.Component.Edges);
                    break;
                case HPS.Material.Type.RGBAColor:
                    var rgbColors = rgbaColors.Select(a => new HPS.RGBColor(a)).ToArray();
                    hpsShellKey.SetVertexRGBColorsByRange(0, rgbColors, HPS.Shell.Component.Edges);
                    break;
            }
        }
        #endregion Private methods

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose call disposing the cached leaf models twice.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _surfaceShellModel = null;
                // Leaf models are created by this item, so it disposes them; the shared shell
                // model is only dropped, not disposed.
                _geometryItemModels?.Apply(gm => gm?.Dispose());
                _geometryItemModels = null;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        public override GeometryItemModel[] GetOrCreateAssociatedGeometry()
        {
            // With no component there is nothing to walk, and null is returned without caching.
            if (Component == null)
            {
                return null;
            }

            // The array is built once and cached; ContainsAssociatedGeometry reports whether that
            // has happened yet.
            return _geometryItemModels ?? (_geometryItemModels = CreateLeafLevelModelsRecursively(Component).ToArray());
        }

        public override bool ContainsAssociatedGeometry() => _geometryItemModels != null;

        public string GetName()
        {
            return Graphics3DModel.GetSurfaceName(SurfaceCounter);
        }

        public HPS.Vector[] GetVertexNormals(Graphics3DView graphics3DView)
        {
            // The normals are stored in the shell's local space; the net modelling matrix along
            // this view's key path maps them into the view's coordinate space.
            GetKeyPath(graphics3DView).ShowNetModellingMatrix(out var m);
            return m.Transform(SurfaceShellModel.VertexNormals);
        }

        protected override void OnComponentReloaded()
        {
            // Colours are reapplied before subscribers are told, so handlers see the repainted
            // shell.
            UpdateRenderedCADModelColors();
            _componentReloaded?.Invoke(this, new EventArgs());
            base.OnComponentReloaded();
        }

        public override void ReloadComponent(HPS.Component newComponent, HPS.Key newKey = null)
        {
            // The base call comes first so that Key already refers to the new geometry when the
            // shell key below is rebuilt.
            base.ReloadComponent(newComponent, newKey);

            // Cached leaf models point at the old component; once they are cleared, the next
            // GetOrCreateAssociatedGeometry rebuilds them from the new one.
            if (_geometryItemModels != null)
            {
                foreach (GeometryItemModel assemblyItemModel in _geometryItemModels)
                {
                    assemblyItemModel.Dispose();
                }

                _geometryItemModels = null;
            }

            // An existing shell model is rebound to the new key rather than replaced, so other
            // items sharing it through the dictionary keep a valid reference.
            _surfaceShellModel?.ReloadShellKey(new HPS.ShellKey(Key));
        }
        #endregion Overrides

        #region Constructor
        protected SurfaceItemModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel,
            SurfaceItemModel surfaceItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel,
            surfaceItemModel, parent)
        {
            _assemblyItemModel = assemblyItemModel;
            // Copy-style constructor: the counter comes from the source surface, so GetName
            // resolves to the same surface name.
            _surfaceCounter = surfaceItemModel.SurfaceCounter;
        }

        protected SurfaceItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel,
            CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string id, string name,
            int surfaceCounter, HPS.Component component, AssemblyBranchItemModel parent) :
            base(type,
                graphics3DModel,
                cadModelItemModel,
                id,
                name,
                component,
                parent)
        {
            _assemblyItemModel = assemblyItemModel;
            _surfaceCounter = surfaceCounter;
        }

        protected SurfaceItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel,
            CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string id, string name,
            int surfaceCounter, HPS.Key key, AssemblyBranchItemModel parent) :
            base(type,
                graphics3DModel,
                cadModelItemModel,
                id,
                name,
                key,
                parent)
        {
            _assemblyItemModel = assemblyItemModel;
            _surfaceCounter = surfaceCounter;
            // Built straight from a key, so edge colours are painted right away instead of waiting
            // for a reload.
            UpdateRenderedCADModelColors();
        }
        #endregion Constructor
    }
}
