namespace SpinFire.Graphics.Models.Assembly
{
    public partial class ProductOccurrenceItemModel
    {
        /// <summary>The Exchange product occurrence the item stands for.</summary>
        public HPS.Exchange.ProductOccurrence ProductOccurrence => new HPS.Exchange.ProductOccurrence(Component);
    }
}
