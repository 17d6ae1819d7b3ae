using System;
using System.IO;
using System.Linq;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using SpinFire.IO.Models.Analysis.RuleBasedColoring;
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

        [Fact]
        public void RulesSavedByAnAnalysisComeBackAsTheSameTreeWhenTheDialogOpensAgain()
        {
            var root = new RootItemViewModel();
            var material = Rule(root, "Material", Relationship.Or);
            material.PropertyType = RulePropertyType.CAD;
            material.CADValueMetadataType = MetadataType.String;
            material.CompareArgument = CompareArgument.Value;
            material.CompareFunction = CompareFunctionType.NotContains;
            material.RuleValue = "Steel";
            var volume = Rule(material, "Volume", Relationship.And);
            volume.IsPercentage = true;
            volume.RuleValue = "25";
            volume.CompareArgument = CompareArgument.OtherProperty;
            volume.OtherPropertyType = RulePropertyType.CAD;
            volume.OtherPropertyName = "NominalVolume";

            var saved = new RulesModel();
            saved.Rules.AddRange(root.Children.Select(x => x.GetRuleModel()));
            var fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                Assert.True(saved.Save(ref fileName, out _));
                var loaded = new RulesModel();
                Assert.True(loaded.LoadRulesData(fileName, out _));

                var rule = new RuleBasedColoringItemViewModel(null, Assert.Single(loaded.Rules), new RootItemViewModel());
                Assert.Equal(("Material", RulePropertyType.CAD, MetadataType.String, CompareFunctionType.NotContains, "Steel", Relationship.Or),
                    (rule.PropertyName, rule.PropertyType.Value, rule.CADValueMetadataType.Value, rule.CompareFunction.Value, rule.RuleValue, rule.Relationship));
                Assert.Null(rule.OtherPropertyType);
                var child = Assert.Single(rule.Children);
                Assert.Null(child.CADValueMetadataType);
                Assert.Same(rule, child.Parent);
                Assert.Equal(("Volume", true, "25", CompareArgument.OtherProperty, "NominalVolume"),
                    (child.PropertyName, child.IsPercentage, child.RuleValue, child.CompareArgument.Value, child.OtherPropertyName));
            }
            finally
            {
                File.Delete(fileName);
            }
        }
    }
}
