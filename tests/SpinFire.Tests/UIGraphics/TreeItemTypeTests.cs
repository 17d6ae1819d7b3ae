using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Assembly;
using Xunit;

namespace SpinFire.Tests.UIGraphics
{
    public class TreeItemTypeTests
    {
        [Fact]
        public void APointsetItemIsAPointInTheTree()
        {
            Assert.Equal(TreeItemModel.TreeItemType.Point, TreeItemModel.GetTreeItemType(AssemblyItemModel.AssemblyItemType.Pointset));
        }

        [Fact]
        public void SelectingSolidsByTypeTakesBRepSolids()
        {
            Assert.Contains(AssemblyItemModel.AssemblyItemType.BRepSolid, TreeItemModel.GetAssemblyItemTypes(TreeItemModel.TreeItemType.Solid));
        }
    }
}
