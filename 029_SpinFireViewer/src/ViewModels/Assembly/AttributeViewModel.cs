/*
 * A read-only wrapper that exposes an AttributesModel's name, value, type and property lookup to
 * the view, plus a selection flag that exists only in this wrapper.
 */
using SpinFire.Graphics.Models;
using IO = SpinFire.IO;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class AttributeViewModel
    {
        private readonly AttributesModel _attributesModel;
        /// <summary>
        /// Read by AssemblyPropertiesItemViewModel.HasSelection; setting it raises no change
        /// notification.
        /// </summary>
        private bool _isSelected;

        public string Name { get { return _attributesModel.Name; } }
        public string Value { get { return _attributesModel.Value; } }
        public IO.Data.Analysis.RuleBasedColoring.MetadataType Type { get { return _attributesModel.Type; } }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public object GetPropertyValue(string propertyName)
        {
            return _attributesModel.GetPropertyValue(propertyName);
        }

        public AttributeViewModel(AttributesModel attributesModel)
        {
            _attributesModel = attributesModel;
        }
    }
}
