/*
 * Holds a settable value. The getter given to the base reads the _value field, and SetValue stores
 * a new value, then calls Invalidate.
 */
namespace SpinFire.Graphics.Collections.Generic
{
	public class MutableCache<T> : ObservableCache<T>
	{
		#region "field and private member declarations"

		private T _value;

		#endregion "field and private member declarations"

		public void SetValue(T value)
		{
			this._value = value;
			Invalidate();
		}

		public MutableCache(T initialValue) :
				base(parentSelf => () => ((MutableCache<T>)parentSelf)._value)
		{
			this._value = initialValue;
		}
	}
}
