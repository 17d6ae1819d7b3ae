// Stand-in for the Xceed.Wpf.Toolkit.PropertyGrid.Attributes that the callers in this repository
// put on view models and property descriptors; the PropertyGrid stand-in sorts by them.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>Places a category among the others (lower first).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CategoryOrderAttribute : Attribute
    {
        public CategoryOrderAttribute(string categoryName, int order)
        {
            CategoryValue = categoryName;
            Order = order;
        }

        public string CategoryValue { get; }

        public int Order { get; }

        // Several category orders can sit on one class, so each instance is its own id.
        public override object TypeId => this;
    }

    /// <summary>Places a property within its category (lower first).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
