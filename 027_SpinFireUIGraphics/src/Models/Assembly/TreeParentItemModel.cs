/*
 * Pairs one tree item with the array of its child items as a data-contract object. It formats both
 * on a single display line.
 */
using System.Runtime.Serialization;

namespace SpinFire.UI.Graphics.Models.Assembly
{
	[DataContract]
	public class TreeParentItemModel
	{
		#region Public Properties

		[DataMember]
		public TreeItemModel Parent { get; set; }

		[DataMember]
		public TreeItemModel[] Children { get; set; }

		#endregion

		#region Public Methods

		public override string ToString()
		{
			// Each item is formatted by its own ToString. Children p, q under a give "a: [p, q]",
			// and an empty array gives "a: []". A null Children array makes string.Join throw
			// ArgumentNullException.
			return string.Format("{0}: [{1}]", Parent, string.Join<TreeItemModel>(", ", Children));
		}

		#endregion

		#region Constructors

		/// <summary>
		/// TreeParentItemModel constructor
		/// </summary>
		/// <param name="parent">parent</param>
		/// <param name="children">children</param>
		public TreeParentItemModel(TreeItemModel parent, TreeItemModel[] children)
		{
			Parent = parent;
			Children = children;
		}

		#endregion
	}
}
