using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;
using Xunit;

namespace SpinFire.Tests.Viewer
{
    public class RuleBasedColoringTests
    {
        private static RuleBasedColoringItemViewModel Rule(RuleBasedColoringItemViewModel parent, string name, Relationship relationship)
        {
            var rule = new RuleBasedColoringItemViewModel { PropertyName = name, PropertyType = RulePropertyType.Physical, Relationship = relationship, Parent = parent };
            parent.Children.Add(rule);
            return rule;
        }

        [Fact]
        public void MovedRuleLeavesItsPlaceAndTheTreeReachesTheColouringModelWithLeavesParentsAndTheTopRule()
        {
            var root = new RootItemViewModel();
            var volume = Rule(root, "Volume", Relationship.And);
            var area = Rule(root, "Area", Relationship.Or);
            var centroid = Rule(root, "CenterOfMass", Relationship.And);

            centroid.MoveItems(volume);
            Assert.Equal(new[] { volume, area }, root.Children);
            Assert.Same(centroid, Assert.Single(volume.Children));

            var rules = RuleBasedColoringViewModel.GetRuleModels(root.Children);
            Assert.Equal(2, rules.Count);
            Assert.True(rules[0].IsOnTop);
            Assert.False(rules[1].IsOnTop);
            Assert.Null(rules[0].Parent);
            Assert.Null(rules[1].Children);
            var child = Assert.Single(rules[0].Children);
            Assert.Equal("CenterOfMass", child.PropertyName);
            Assert.Same(rules[0], child.Parent);
            Assert.Null(child.Children);
            Assert.Equal(Relationship.Or, rules[1].Relationship);
        }
    }
}
