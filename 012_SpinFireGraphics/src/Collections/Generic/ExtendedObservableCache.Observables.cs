using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;

namespace SpinFire.Graphics.Collections.Generic
{
	public static partial class ExtendedObservableCache
	{
		/// <summary>A cache of the collection's items that is renewed on every change of the collection.</summary>
		public static ObservableCache<IList<T>> ToCache<T>(this ObservableCollection<T> collection)
		{
			var cache = new MutableCache<IList<T>>(collection.ToList());
			collection.CollectionChanged += (sender, e) => cache.SetValue(collection.ToList());
			return cache;
		}

		/// <summary>The collection's items now and after every change.</summary>
		public static IObservable<IList<T>> ToObservableList<T>(this ObservableCollection<T> collection)
			=> Observable.Defer(() => Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
					handler => collection.CollectionChanged += handler, handler => collection.CollectionChanged -= handler)
				.Select(_ => (IList<T>)collection.ToList())
				.StartWith(collection.ToList()));

		/// <summary>The selected sequence, with its latest value kept for every later subscriber.</summary>
		public static IObservable<TResult> Cache<T, TResult>(this IObservable<T> source, Func<IObservable<T>, IObservable<TResult>> selector)
			=> selector(source).Replay(1).AutoConnect(0);

		/// <summary>The cache's value now and after every change.</summary>
		public static IObservable<T> ToObservable<T>(this ObservableCache<T> cache)
			=> Observable.Create<T>(observer => cache.Subscribe(observer.OnNext).Unsubscribe);

		/// <summary>The source's values while the condition's latest value (at first the given one) is true.</summary>
		public static IObservable<T> Where<T>(this IObservable<T> source, IObservable<bool> condition, bool initialCondition)
			=> source.CombineLatest(condition.StartWith(initialCondition), (value, isOpen) => (value, isOpen))
				.Where(pair => pair.isOpen)
				.Select(pair => pair.value);
	}
}
