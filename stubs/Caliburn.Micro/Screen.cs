// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: the screen life cycle (initialize once, activate, deactivate, close with a guard)
// and the interfaces that conductors and window managers drive it through.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Caliburn.Micro
{
    public interface IHaveDisplayName
    {
        string DisplayName { get; set; }
    }

    public class ActivationEventArgs : EventArgs
    {
    }

    public class DeactivationEventArgs : EventArgs
    {
        /// <summary>True when the screen was closed, not just deactivated.</summary>
        public bool WasClosed { get; set; }
    }

    public interface IActivate
    {
        void Activate();

        event EventHandler<ActivationEventArgs> Activated;
    }

    public interface IDeactivate
    {
        event EventHandler<DeactivationEventArgs> AttemptingDeactivation;

        void Deactivate(bool close);

        event EventHandler<DeactivationEventArgs> Deactivated;
    }

    public interface IGuardClose : IClose
    {
        /// <summary>Calls back with false to keep the instance open.</summary>
        void CanClose(Action<bool> callback);
    }

    public interface IClose
    {
        void TryClose(bool? dialogResult = null);
    }

    public interface IChild
    {
        object Parent { get; set; }
    }

    public interface IScreen : IHaveDisplayName, IActivate, IDeactivate, IGuardClose, INotifyPropertyChangedEx
    {
    }

    public class Screen : ViewAware, IScreen, IChild
    {
        private bool isActive;
        private bool isInitialized;
        private object parent;
        private string displayName;

        public Screen()
        {
            displayName = GetType().FullName;
        }

        public virtual object Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                NotifyOfPropertyChange(nameof(Parent));
            }
        }

        public virtual string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyOfPropertyChange(nameof(DisplayName));
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            private set
            {
                isActive = value;
                NotifyOfPropertyChange(nameof(IsActive));
            }
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
            private set
            {
                isInitialized = value;
                NotifyOfPropertyChange(nameof(IsInitialized));
            }
        }

        public virtual event EventHandler<ActivationEventArgs> Activated = delegate { };

        public virtual event EventHandler<DeactivationEventArgs> AttemptingDeactivation = delegate { };

        public virtual event EventHandler<DeactivationEventArgs> Deactivated = delegate { };

        /// <summary>Initializes on the first activation, then activates; does nothing when already active.</summary>
        void IActivate.Activate()
        {
            if (IsActive)
            {
                return;
            }

            if (!IsInitialized)
            {
                IsInitialized = true;
                OnInitialize();
            }

            IsActive = true;
            OnActivate();
            Activated(this, new ActivationEventArgs());
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnActivate()
        {
        }

        /// <summary>Deactivates an active screen; closing also forgets its views.</summary>
        void IDeactivate.Deactivate(bool close)
        {
            if (IsActive || (IsInitialized && close))
            {
                AttemptingDeactivation(this, new DeactivationEventArgs { WasClosed = close });

                IsActive = false;
                OnDeactivate(close);

                Deactivated(this, new DeactivationEventArgs { WasClosed = close });

                if (close)
                {
                    ClearViews();
                }
            }
        }

        protected virtual void OnDeactivate(bool close)
        {
        }

        /// <summary>A screen may close unless an override says otherwise.</summary>
        public virtual void CanClose(Action<bool> callback)
        {
            callback(true);
        }

        /// <summary>
        /// A conductor parent closes the screen as one of its items; otherwise the window showing
        /// it closes (with the dialog result when it is a dialog).
        /// </summary>
        public virtual void TryClose(bool? dialogResult = null)
        {
            Execute.OnUIThread(() =>
            {
                if (Parent is IConductor conductor)
                {
                    conductor.CloseItem(this);
                    return;
                }

                CloseViews(dialogResult);
            });
        }
    }

    /// <summary>Ties a child screen's life cycle to its parent's.</summary>
    public static class ScreenExtensions
    {
        internal static void TryActivate(object potentialActivatable)
        {
            (potentialActivatable as IActivate)?.Activate();
        }

        internal static void TryDeactivate(object potentialDeactivatable, bool close)
        {
            (potentialDeactivatable as IDeactivate)?.Deactivate(close);
        }

        /// <summary>Activates the child whenever the parent activates.</summary>
        public static void ActivateWith(this IActivate child, IActivate parent)
        {
            var childReference = new WeakReference(child);
            EventHandler<ActivationEventArgs> handler = null;
            handler = (s, e) =>
            {
                var activatable = (IActivate)childReference.Target;
                if (activatable == null)
                {
                    ((IActivate)s).Activated -= handler;
                }
                else
                {
                    activatable.Activate();
                }
            };
            parent.Activated += handler;
        }

        /// <summary>Deactivates (or closes) the child whenever the parent does.</summary>
        public static void DeactivateWith(this IDeactivate child, IDeactivate parent)
        {
            var childReference = new WeakReference(child);
            EventHandler<DeactivationEventArgs> handler = null;
            handler = (s, e) =>
            {
                var deactivatable = (IDeactivate)childReference.Target;
                if (deactivatable == null)
                {
                    ((IDeactivate)s).Deactivated -= handler;
                }
                else
                {
                    deactivatable.Deactivate(e.WasClosed);
                }
            };
            parent.Deactivated += handler;
        }

        public static void ConductWith<TChild, TParent>(this TChild child, TParent parent)
            where TChild : IActivate, IDeactivate
            where TParent : IActivate, IDeactivate
        {
            child.ActivateWith(parent);
            child.DeactivateWith(parent);
        }
    }
}
