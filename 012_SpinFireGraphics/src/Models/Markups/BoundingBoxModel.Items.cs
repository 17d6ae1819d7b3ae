using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Markups;

public partial class BoundingBoxModel
{
    /// <summary>The items the box surrounds.</summary>
    public IEnumerable<AssemblyItemModel> Items => descendants;
}
