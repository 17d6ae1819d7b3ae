/*
 * Base for caches that keep one property value per tree node in a dictionary shared with
 * subclasses. CacheValues fills it, and RestoreValues applies what it holds, so a restore before
 * any caching does nothing.
 */
using SpinFire.Controls.TreeListView;
using System.Collections;
using System;
using System.Collections.Generic;

namespace SpinFire.Common.Caches
{
    public abstract class TreePropertiesCache<TObject, TProperty> where TObject : IParent
    {
        #region Instance Fields/Constructors
        /// <summary>
        /// Keys use TObject's own equality and hash code.
        /// </summary>
        protected Dictionary<TObject, TProperty> _items;

        protected TreePropertiesCache()
        {
            _items = new Dictionary<TObject, TProperty>();
        }
        #endregion

        #region Instance Methods
        public abstract void RestoreValues(Action<TObject, TProperty> setValueAction);

        public abstract void CacheValues(IList items, Func<TObject, TProperty> getValueAction);
        #endregion
    }
}
