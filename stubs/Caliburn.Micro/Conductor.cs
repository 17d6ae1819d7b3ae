// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: conductors that own screens, activate one at a time, ask the guards before closing
// and pick the neighbour of a closed active item as the next active item.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Caliburn.Micro
{
    public interface IConductor : INotifyPropertyChangedEx
    {
        void ActivateItem(object item);

        void DeactivateItem(object item, bool close);
    }

    public static class ConductorExtensions
    {
        /// <summary>Closes the item: deactivates it with close and lets the conductor drop it.</summary>
        public static void CloseItem(this IConductor conductor, object item)
        {
            conductor.DeactivateItem(item, true);
        }
    }

    public interface ICloseStrategy<T>
    {
        /// <summary>Calls back with whether all may close and with the items that may.</summary>
        void Execute(IEnumerable<T> toClose, Action<bool, IEnumerable<T>> callback);
    }

    /// <summary>Asks each guard in turn; items without a guard may always close.</summary>
    public class DefaultCloseStrategy<T> : ICloseStrategy<T>
    {
        public void Execute(IEnumerable<T> toClose, Action<bool, IEnumerable<T>> callback)
        {
            using (IEnumerator<T> enumerator = toClose.GetEnumerator())
            {
                Evaluate(true, enumerator, new List<T>(), callback);
            }
        }

        private static void Evaluate(bool result, IEnumerator<T> enumerator, List<T> closable, Action<bool, IEnumerable<T>> callback)
        {
            bool finalResult = result;
            while (enumerator.MoveNext())
            {
                T current = enumerator.Current;
                if (current is IGuardClose guard)
                {
                    guard.CanClose(canClose =>
                    {
                        if (canClose)
                        {
                            closable.Add(current);
                        }

                        Evaluate(finalResult && canClose, enumerator, closable, callback);
                    });
                    return;
                }

                closable.Add(current);
            }

            callback(finalResult, closable);
        }
    }

    public abstract class ConductorBase<T> : Screen, IConductor where T : class
    {
        private ICloseStrategy<T> closeStrategy;

        public ICloseStrategy<T> CloseStrategy
        {
            get { return closeStrategy ?? (closeStrategy = new DefaultCloseStrategy<T>()); }
            set { closeStrategy = value; }
        }

        void IConductor.ActivateItem(object item)
        {
            ActivateItem((T)item);
        }

        void IConductor.DeactivateItem(object item, bool close)
        {
            DeactivateItem((T)item, close);
        }

        public abstract void ActivateItem(T item);

        public abstract void DeactivateItem(T item, bool close);

        /// <summary>Makes this conductor the item's parent.</summary>
        protected virtual T EnsureItem(T newItem)
        {
            if (newItem is IChild node && node.Parent != this)
            {
                node.Parent = this;
            }

            return newItem;
        }
    }

    public abstract class ConductorBaseWithActiveItem<T> : ConductorBase<T> where T : class
    {
        private T activeItem;

        public T ActiveItem
        {
            get { return activeItem; }
            set { ActivateItem(value); }
        }

        /// <summary>Deactivates (or closes) the old item, then activates the new one if this conductor is active.</summary>
        protected virtual void ChangeActiveItem(T newItem, bool closePrevious)
        {
            ScreenExtensions.TryDeactivate(activeItem, closePrevious);

            newItem = EnsureItem(newItem);

            if (IsActive)
            {
                ScreenExtensions.TryActivate(newItem);
            }

            activeItem = newItem;
            NotifyOfPropertyChange(nameof(ActiveItem));
        }
    }

    /// <summary>Conducts one item at a time; activating another closes the previous one.</summary>
    public class Conductor<T> : ConductorBaseWithActiveItem<T> where T : class
    {
        public override void ActivateItem(T item)
        {
            if (item != null && item.Equals(ActiveItem))
            {
                if (IsActive)
                {
                    ScreenExtensions.TryActivate(item);
                }

                return;
            }

            CloseStrategy.Execute(new[] { ActiveItem }.Where(x => x != null), (canClose, items) =>
            {
                if (canClose)
                {
                    ChangeActiveItem(item, true);
                }
            });
        }

        public override void DeactivateItem(T item, bool close)
        {
            if (item == null || !item.Equals(ActiveItem))
            {
                return;
            }

            CloseStrategy.Execute(new[] { ActiveItem }, (canClose, items) =>
            {
                if (canClose)
                {
                    ChangeActiveItem(default(T), close);
                }
            });
        }

        public override void CanClose(Action<bool> callback)
        {
            CloseStrategy.Execute(new[] { ActiveItem }.Where(x => x != null), (canClose, items) => callback(canClose));
        }

        protected override void OnActivate()
        {
            ScreenExtensions.TryActivate(ActiveItem);
        }

        protected override void OnDeactivate(bool close)
        {
            ScreenExtensions.TryDeactivate(ActiveItem, close);
        }

        public class Collection
        {
            /// <summary>
            /// Holds many items, one of them active. Closing the active item activates its left
            /// neighbour (the right one when it was first).
            /// </summary>
            public class OneActive : ConductorBaseWithActiveItem<T>
            {
                private readonly BindableCollection<T> items = new BindableCollection<T>();

                public OneActive()
                {
                    items.CollectionChanged += (s, e) =>
                    {
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                            case NotifyCollectionChangedAction.Replace:
                                e.NewItems.OfType<IChild>().Apply(x => x.Parent = this);
                                break;
                            case NotifyCollectionChangedAction.Reset:
                                items.OfType<IChild>().Apply(x => x.Parent = this);
                                break;
                        }
                    };
                }

                public IObservableCollection<T> Items => items;

                public override void ActivateItem(T item)
                {
                    if (item != null && item.Equals(ActiveItem))
                    {
                        if (IsActive)
                        {
                            ScreenExtensions.TryActivate(item);
                        }

                        return;
                    }

                    ChangeActiveItem(item, false);
                }

                /// <summary>Without close the item only deactivates; with close its guard is asked first.</summary>
                public override void DeactivateItem(T item, bool close)
                {
                    if (item == null)
                    {
                        return;
                    }

                    if (!close)
                    {
                        ScreenExtensions.TryDeactivate(item, false);
                    }
                    else
                    {
                        CloseStrategy.Execute(new[] { item }, (canClose, closable) =>
                        {
                            if (canClose)
                            {
                                CloseItemCore(item);
                            }
                        });
                    }
                }

                private void CloseItemCore(T item)
                {
                    if (item.Equals(ActiveItem))
                    {
                        int index = items.IndexOf(item);
                        T next = DetermineNextItemToActivate(items, index);

                        ChangeActiveItem(next, true);
                    }
                    else
                    {
                        ScreenExtensions.TryDeactivate(item, true);
                    }

                    items.Remove(item);
                }

                protected virtual T DetermineNextItemToActivate(IList<T> list, int lastIndex)
                {
                    int toRemoveAt = lastIndex - 1;

                    if (toRemoveAt == -1 && list.Count > 1)
                    {
                        return list[1];
                    }

                    if (toRemoveAt > -1 && toRemoveAt < list.Count - 1)
                    {
                        return list[toRemoveAt];
                    }

                    return default(T);
                }

                /// <summary>
                /// Items whose guards agree are closed even when another refuses; the answer is
                /// whether all agreed.
                /// </summary>
                public override void CanClose(Action<bool> callback)
                {
                    CloseStrategy.Execute(items.ToList(), (canClose, closable) =>
                    {
                        List<T> toClose = closable.ToList();
                        if (!canClose && toClose.Any())
                        {
                            if (toClose.Contains(ActiveItem))
                            {
                                List<T> list = items.ToList();
                                T next = ActiveItem;
                                do
                                {
                                    T previous = next;
                                    next = DetermineNextItemToActivate(list, list.IndexOf(previous));
                                    list.Remove(previous);
                                }
                                while (next != null && toClose.Contains(next));

                                T previousActive = ActiveItem;
                                ChangeActiveItem(next, true);
                                items.Remove(previousActive);
                                toClose.Remove(previousActive);
                            }

                            toClose.OfType<IDeactivate>().Apply(x => x.Deactivate(true));
                            items.RemoveRange(toClose);
                        }

                        callback(canClose);
                    });
                }

                protected override void OnActivate()
                {
                    ScreenExtensions.TryActivate(ActiveItem);
                }

                /// <summary>Closing closes every item and empties the conductor.</summary>
                protected override void OnDeactivate(bool close)
                {
                    if (close)
                    {
                        items.OfType<IDeactivate>().Apply(x => x.Deactivate(true));
                        items.Clear();
                    }
                    else
                    {
                        ScreenExtensions.TryDeactivate(ActiveItem, false);
                    }
                }

                /// <summary>A null item picks the neighbour of the active one; a new item is added.</summary>
                protected override T EnsureItem(T newItem)
                {
                    if (newItem == null)
                    {
                        newItem = DetermineNextItemToActivate(items, ActiveItem != null ? items.IndexOf(ActiveItem) : 0);
                    }
                    else
                    {
                        int index = items.IndexOf(newItem);

                        if (index == -1)
                        {
                            items.Add(newItem);
                        }
                        else
                        {
                            newItem = items[index];
                        }
                    }

                    return base.EnsureItem(newItem);
                }
            }
        }
    }
}
