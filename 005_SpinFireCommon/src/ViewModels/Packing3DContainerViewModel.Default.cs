using System.Linq;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.ViewModels
{
    public partial class Packing3DContainerViewModel
    {
        /// <summary>The first built-in container, for when none is selected.</summary>
        public Packing3DContainerViewModel() : this(DefaultContainerData()) { }

        private static Packing3DContainerUtilities.Packing3DContainerData DefaultContainerData()
        {
            var first = Packing3DContainerUtilities.GetDefaultPacking3DContainers().First();
            return new Packing3DContainerUtilities.Packing3DContainerData(first.Name, first.InnerLength, first.InnerWidth, first.InnerHeight, first.TareWeight, first.MaxNetWeight);
        }
    }
}
