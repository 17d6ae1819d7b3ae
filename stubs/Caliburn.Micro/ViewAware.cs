// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: a view model that remembers the views bound to it (by context) and hears when a view
// is attached and when it has loaded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Caliburn.Micro
{
    public interface IViewAware
    {
        void AttachView(object view, object context = null);

        object GetView(object context = null);
    }

    public class ViewAware : PropertyChangedBase, IViewAware
    {
        /// <summary>The context under which a view is attached when none is given.</summary>
        internal static readonly object DefaultContext = new object();

        private readonly Dictionary<object, object> views = new Dictionary<object, object>();

        /// <summary>The attached views by context.</summary>
        protected IDictionary<object, object> Views => views;

        /// <summary>Remembers the view under the context; OnViewLoaded follows once a WPF view has loaded.</summary>
        void IViewAware.AttachView(object view, object context)
        {
            views[context ?? DefaultContext] = view;

            OnViewAttached(view, context);

            HookLoaded(view);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HookLoaded(object view)
        {
            if (!(view is FrameworkElement element))
            {
                return;
            }

            if (element.IsLoaded)
            {
                OnViewLoaded(element);
                return;
            }

            RoutedEventHandler handler = null;
            handler = (s, e) =>
            {
                element.Loaded -= handler;
                OnViewLoaded(element);
            };
            element.Loaded += handler;
        }

        protected virtual void OnViewAttached(object view, object context)
        {
        }

        protected virtual void OnViewLoaded(object view)
        {
        }

        /// <summary>The view attached under the context, or null.</summary>
        public virtual object GetView(object context = null)
        {
            views.TryGetValue(context ?? DefaultContext, out object view);
            return view;
        }

        internal void ClearViews()
        {
            views.Clear();
        }

        /// <summary>Closes the windows among the attached views; a dialog gets the result.</summary>
        internal void CloseViews(bool? dialogResult)
        {
            if (views.Count > 0)
            {
                CloseWindows(views.Values.ToList(), dialogResult);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CloseWindows(List<object> attached, bool? dialogResult)
        {
            foreach (object view in attached)
            {
                Window window = view as Window ?? (view as DependencyObject != null ? Window.GetWindow((DependencyObject)view) : null);
                if (window == null)
                {
                    continue;
                }

                if (dialogResult != null && WindowManager.IsDialog(window))
                {
                    window.DialogResult = dialogResult;
                }
                else
                {
                    window.Close();
                }

                return;
            }
        }
    }
}
