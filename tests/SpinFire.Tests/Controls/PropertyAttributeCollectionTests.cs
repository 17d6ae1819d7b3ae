using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SpinFire.Controls.PropertyGrid;
using Xunit;

namespace SpinFire.Tests.Controls
{
    public class PropertyAttributeCollectionTests
    {
        [Fact]
        public void EachDictionaryEntryIsAPropertyShowingItsKeyAndText()
        {
            var collection = new PropertyAttributeCollection(new Dictionary<string, object> { { "Mass", 2.5 }, { "Owner", null } });

            var properties = TypeDescriptor.GetProperties(collection).Cast<PropertyDescriptor>().ToList();

            Assert.Equal(new[] { "Mass", "Owner" }, properties.Select(p => p.DisplayName));
            Assert.Equal(2.5.ToString(), properties[0].GetValue(collection));
            Assert.Null(properties[1].GetValue(collection));
        }

        [Fact]
        public void AnEntryWithoutAValueStillGetsAConverter()
        {
            var collection = new PropertyAttributeCollection(new Dictionary<string, object> { { "Owner", null } });

            Assert.NotNull(TypeDescriptor.GetProperties(collection)[0].Converter);
        }
    }
}
