namespace SpinFire.Graphics.Models.Assembly
{
	public abstract partial class AssemblyBranchItemModel
	{
		/// <summary>
		/// Keeps the item where it is drawn when it moves under <paramref name="targetItem"/>: its
		/// segment gets the matrix that, under the target's placement, gives its present net placement.
		/// </summary>
		public void ApplyCorrectiveStyles(AssemblyBranchItemModel targetItem)
		{
			SegmentKey?.SetModellingMatrix(NetModellingMatrix * targetItem.NetModellingMatrix.Invert());
		}
	}
}
