using System.Collections.Generic;

namespace SpinFire.Common.Transactions
{
	public partial class RegisterChangesDictionary<TKey, TValue>
	{
		/// <summary>The values held now (as <see cref="Keys"/> are the keys).</summary>
		public IEnumerable<TValue> Values
		{
			get { return _items.Values; }
		}
	}
}
