// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: an ObservableCollection that raises its changes on the UI thread, adds and removes
// ranges with one reset notification, and can be muted.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Caliburn.Micro
{
    public interface IObservableCollection<T> : IList<T>, INotifyPropertyChangedEx, INotifyCollectionChanged
    {
        void AddRange(IEnumerable<T> items);
    }

    public class BindableCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
        public BindableCollection()
        {
            IsNotifying = true;
        }

        public BindableCollection(IEnumerable<T> collection)
            : base(collection)
        {
            IsNotifying = true;
        }

        public bool IsNotifying { get; set; }

        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            if (IsNotifying)
            {
                Execute.OnUIThread(() => OnPropertyChanged(new PropertyChangedEventArgs(propertyName)));
            }
        }

        /// <summary>Tells listeners that the count, the indexer and the whole content changed.</summary>
        public void Refresh()
        {
            Execute.OnUIThread(() =>
            {
                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            });
        }

        protected sealed override void InsertItem(int index, T item)
        {
            Execute.OnUIThread(() => base.InsertItem(index, item));
        }

        protected sealed override void SetItem(int index, T item)
        {
            Execute.OnUIThread(() => base.SetItem(index, item));
        }

        protected sealed override void RemoveItem(int index)
        {
            Execute.OnUIThread(() => base.RemoveItem(index));
        }

        protected sealed override void ClearItems()
        {
            Execute.OnUIThread(() => base.ClearItems());
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (IsNotifying)
            {
                base.OnCollectionChanged(e);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (IsNotifying)
            {
                base.OnPropertyChanged(e);
            }
        }

        /// <summary>Adds the items with notifications muted, then raises one reset.</summary>
        public virtual void AddRange(IEnumerable<T> items)
        {
            Execute.OnUIThread(() =>
            {
                bool previousNotificationSetting = IsNotifying;
                IsNotifying = false;
                int index = Count;
                foreach (T item in items)
                {
                    base.InsertItem(index, item);
                    index++;
                }

                IsNotifying = previousNotificationSetting;
                Refresh();
            });
        }

        /// <summary>Removes the items that are present with notifications muted, then raises one reset.</summary>
        public virtual void RemoveRange(IEnumerable<T> items)
        {
            Execute.OnUIThread(() =>
            {
                bool previousNotificationSetting = IsNotifying;
                IsNotifying = false;
                foreach (T item in new List<T>(items))
                {
                    int index = IndexOf(item);
                    if (index >= 0)
                    {
                        base.RemoveItem(index);
                    }
                }

                IsNotifying = previousNotificationSetting;
                Refresh();
            });
        }
    }

    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on each element.</summary>
        public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (T item in enumerable)
            {
                action(item);
            }
        }
    }
}
