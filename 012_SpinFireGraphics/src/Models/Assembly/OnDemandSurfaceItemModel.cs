/*
 * Wraps one surface shell key that hangs under an assembly branch, so the surface can be
 * highlighted in a window and located by key path. The constructor adds the instance to its
 * parent's OnDemandSurfaceItemModels list, creating that list when it is null. It also keeps its
 * own SelectionItem built from any selection item passed in. Highlight and Unhighlight use that
 * selection item when there is one; otherwise they use the key path built from the shell key, its
 * lazily cached key type and the parent chain. IsHighlighted makes repeated calls in the same
 * direction do nothing. Dispose unhighlights first and then disposes the stored selection item.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using System;
using System.Collections.Generic;
using System.Threading;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// Indicates a CAD surface
    /// </summary>
    public sealed class OnDemandSurfaceItemModel : IDisposable, ISurface
    {
        /// <summary>
        /// Caches Key.Type(); HPS.Type.None doubles as "not looked up yet".
        /// </summary>
        private HPS.Type _keyType;
        /// <summary>
        /// Reused buffer that GetSelfKeyPath passes by ref to AssemblyItemModel.GetKeyPath and then
        /// returns.
        /// </summary>
        private KeyPath _keyPath;
        private EventHandler<EventArgs> _componentReloaded;

        public event EventHandler<EventArgs> ComponentReloaded
        {
            // Lock-free add: combine the handler with a snapshot of the field, then publish only
            // if the field still holds that snapshot. If another thread changed it in between,
            // CompareExchange returns the newer value and the loop retries with it.
            add
            {
                EventHandler<EventArgs> handler = _componentReloaded;
                EventHandler<EventArgs> compareHandler;
                do
                {
                    compareHandler = handler;
                    var newHandler = (EventHandler<EventArgs>)System.Delegate.Combine(compareHandler, value);
                    handler = Interlocked.CompareExchange(ref _componentReloaded, newHandler, compareHandler);
                }
                while (handler != compareHandler);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that
            // was never added leaves the delegate as it was.
            remove
            {
                EventHandler<EventArgs> handler = _componentReloaded;
                EventHandler<EventArgs> compareHandler;
                do
                {
                    compareHandler = handler;
                    var newHandler = (EventHandler<EventArgs>)System.Delegate.Remove(compareHandler, value);
                    handler = Interlocked.CompareExchange(ref _componentReloaded, newHandler, compareHandler);
                }
                while (handler != compareHandler);
            }
        }

        /// <summary>
        /// indicates the Parent AssemblyItemModel
        /// </summary>
        public AssemblyBranchItemModel Parent => _parent;

        public HPS.Type? KeyType
        {
            get
            {
                // While the cached type is None the lookup is tried again on every read, so with
                // ShellKey still null the getter keeps returning None.
                if (this._keyType == HPS.Type.None && Key != null)
                    this._keyType = Key.Type();
                
                return this._keyType;
            }
        }

        /// <summary>
        /// indicates if this item model is visible
        /// </summary>
        public bool? IsVisible => true;

        /// <summary>
        /// indicates the item model key
        /// </summary>
        public Key Key => ShellKey;

        /// <summary>
        /// indicates the item model component
        /// </summary>
        public Component Component => null;

        /// <summary>
        /// indicates the item model shell key
        /// </summary>
        public ShellKey ShellKey { get; set; }

        public bool IsHighlighted { get; private set; }

        private KeyPath GetSelfKeyPath()
        {
            // Rebuilds the path into the shared _keyPath field on every call, which is why
            // GetKeyPath(Graphics3DView) copies the result before appending to it.
            AssemblyItemModel.GetKeyPath(ref _keyPath, Key, KeyType, Parent);
            return _keyPath;
        }

        private void Highlight()
        {
            if (!IsHighlighted)
            {
                // A stored selection item is highlighted directly; only without one is the surface
                // reached through its own key path. Both branches use the shared highlight
                // options.
                if (_selectedSurfaceItem != null)
                    _windowKey.GetHighlightControl().Highlight(_selectedSurfaceItem, _sHighlightOption);
                else
                    _windowKey.GetHighlightControl().Highlight(GetSelfKeyPath(), _sHighlightOption);
                IsHighlighted = true;
            }
        }

        private void Unhighlight()
        {
            if (IsHighlighted)
            {
                if (_selectedSurfaceItem != null)
                    _windowKey.GetHighlightControl().Unhighlight(_selectedSurfaceItem);
                else
                    _windowKey.GetHighlightControl().Unhighlight(GetSelfKeyPath());
                IsHighlighted = false;
            }
        }

        public void OnComponentReloaded()
        {
            // Raises the event with this instance as sender; with no subscribers the null delegate
            // is skipped.
            _componentReloaded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Checks if the Key hash values are the same
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Requires the exact runtime type, so only other OnDemandSurfaceItemModel instances
            // can be equal.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var item = (OnDemandSurfaceItemModel)obj;
            // Equality rests on the key hashes alone, so two wrappers around the same shell key
            // compare equal.
            return this.Key.GetHash() == item.Key.GetHash();
        }

        public void SetHighlightForMeasurementStyle(bool isHighlighted)
        {
            if (isHighlighted)
                Highlight();
            else
                Unhighlight();
        }

        /// <summary>
        /// Returns a copy of the surface's key path and the specific view's key paths
        /// </summary>
        /// <param name="graphics3DView">The view triggering the request</param>
        /// <returns></returns>
        public KeyPath GetKeyPath(Graphics3DView graphics3DView)
        {
            // Copies the cached self path so that appending view segments does not grow _keyPath.
            var keyPath = new KeyPath(GetSelfKeyPath());
            if (graphics3DView == null)
                return keyPath;
            // Appends, in this order, the view's include key, its container segment key, the
            // include key again, and then the view's own key path when it has one.
            keyPath.Append(graphics3DView.GraphicsModelIncludeKey);
            keyPath.Append(graphics3DView.GraphicsModelContainerSegmentKey);
            keyPath.Append(graphics3DView.GraphicsModelIncludeKey);
            if (graphics3DView.KeyPath != null)
                keyPath.Append(graphics3DView.KeyPath);

            return keyPath;
        }

        /// <summary>
        /// Returns a unique integer based on the Key
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public void Dispose()
        {
            this.Unhighlight();
            if (this._selectedSurfaceItem != null)
                this._selectedSurfaceItem.Dispose();
        }

        public AssemblyBranchItemModel GetParentByType(AssemblyItemModel.AssemblyItemType parentType)
        {
            if(Parent == null)
            {
                return null;
            }

            var parent = Parent;

            // Walks up from the immediate parent and returns the first ancestor whose Type equals
            // parentType, or null once the chain runs out.
            while(parent != null && parent.Type != parentType)
            {
                parent = parent.Parent;
            }

            return parent;
        }

        /// <summary>
        /// Registration in the parent's OnDemandSurfaceItemModels happens only here. A null parent
        /// leaves Parent null, and GetParentByType then returns null.
        /// </summary>
        public OnDemandSurfaceItemModel(ShellKey surfaceShellKey, SelectionItem selectedSurfaceItem, WindowKey windowKey, AssemblyBranchItemModel parent)
        {
            ShellKey = surfaceShellKey;
            if (selectedSurfaceItem != null)
                _selectedSurfaceItem = new SelectionItem(selectedSurfaceItem);
            this._windowKey = windowKey;
            if (parent != null)
            {
                _parent = parent;
                if (parent.OnDemandSurfaceItemModels == null)
                    parent.OnDemandSurfaceItemModels = new List<OnDemandSurfaceItemModel>();
                parent.OnDemandSurfaceItemModels.Add(this);
            }
        }

        /// <summary>
        /// One highlight options kit shared by all instances: the common highlight style drawn with
        /// the default overlay.
        /// </summary>
        private static readonly HighlightOptionsKit _sHighlightOption = new HighlightOptionsKit().SetStyleName(StyleManager.GetStyleName(StyleManager.Style.CommonHighlight)).SetOverlay(HPS.Drawing.Overlay.Default);
        private readonly AssemblyBranchItemModel _parent;
        private readonly SelectionItem _selectedSurfaceItem;
        private readonly WindowKey _windowKey;
    }
}
