/*
 * View models for an assembly item's property panels. AssemblyPropertiesItemViewModel wraps an
 * AssemblyItemModel, builds one AttributeViewModel per attribute and passes list-view wheel input
 * on to its subscribers. AssemblyExternalMetadatasViewModel pairs the item with a list of
 * ExternalMetadataItemViewModel rows. Each row keeps its edited name and value in its own fields,
 * checks the name against sibling rows in the shared PropertiesViewModel, and writes back only
 * when Commit is called. A row must hold an ExternalMetadataItemData before its Name and Value
 * accept edits.
 */
using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Models;
using System.Linq;
using Serialization = SpinFire.Graphics.Models.Assembly.Serialization;

namespace SpinFire.Viewer.ViewModels.Assembly
{
    public class AssemblyPropertiesItemViewModel
    {
        private readonly AssemblyItemModel _assemblyItemModel;
        private readonly string _assemblyItemDisplayName;
        private readonly List<AttributeViewModel> _attributeViewModels;
        /// <summary>
        /// Backing delegate for the MouseWheel accessors, kept here so OnPreviewMouseWheel can
        /// invoke the subscribers directly.
        /// </summary>
        private MouseWheelEventHandler _mouseWheel;
        public AssemblyItemModel AssemblyItemModel { get { return _assemblyItemModel; } }
        public string AssemblyItemDisplayName { get { return _assemblyItemDisplayName; } }
        public List<AttributeViewModel> Attributes { get { return _attributeViewModels; } }

        public event MouseWheelEventHandler MouseWheel
        {
            add { _mouseWheel += value; }
            remove { _mouseWheel -= value; }
        }

        /// <summary>
        /// False for an item with no attributes; true as soon as any attribute row is selected.
        /// </summary>
        public bool HasSelection { get { return Attributes.Any(a => a.IsSelected); } }

        public void OnPreviewMouseWheel(ListView listView, MouseWheelEventArgs previewMouseWheelEventArgs)
        {
            // Copies the device, timestamp and delta into new args tagged as MouseWheelEvent,
            // because WPF needs RoutedEvent set before args can be raised on an element, and the
            // incoming args belong to the tunnelling preview event.
            var eventArg = new MouseWheelEventArgs(previewMouseWheelEventArgs.MouseDevice, previewMouseWheelEventArgs.Timestamp, previewMouseWheelEventArgs.Delta) { RoutedEvent = UIElement.MouseWheelEvent };
            // The list view is passed as the sender; with no subscribers nothing happens.
            _mouseWheel?.Invoke(listView, eventArg);
        }

        public AssemblyPropertiesItemViewModel(AssemblyItemModel assemblyItemModel)
        {
            _assemblyItemModel = assemblyItemModel;
            _assemblyItemDisplayName = assemblyItemModel.Name;
            _attributeViewModels = new List<AttributeViewModel>();
            // The attribute list is built once here from GetAttributes; nothing in this class
            // refreshes it when the model changes later.
            foreach (var attribute in assemblyItemModel.GetAttributes())
            {
                Attributes.Add(new AttributeViewModel(attribute));
            }
        }
    }

    public class AssemblyExternalMetadatasViewModel
    {
        private readonly AssemblyItemModel _assemblyItemModel;
        private readonly List<ExternalMetadataItemViewModel> _externalMetadataViewModels;

        public AssemblyItemModel AssemblyItemModel { get { return _assemblyItemModel; } }
        public List<ExternalMetadataItemViewModel> ExternalMetadataViewModels { get { return _externalMetadataViewModels; } }

        public string AssemblyName
        {
            get { return AssemblyItemModel.Name; }
        }

        public AssemblyExternalMetadatasViewModel(AssemblyItemModel assemblyItemModel)
        {
            _assemblyItemModel = assemblyItemModel;
            // Starts empty; this class adds no rows itself.
            _externalMetadataViewModels = new List<ExternalMetadataItemViewModel>();
        }
    }

    public class ExternalMetadataItemViewModel : ValidatingViewModel
    {
        private readonly PropertiesViewModel _properties;
        private string _name;
        private string _value;
        /// <summary>
        /// Null until data is attached; while it is null, the Name and Value setters do nothing and
        /// Commit returns early.
        /// </summary>
        private Serialization.ExternalMetadataItemData _externalMetadataData;
        /// <summary>
        /// True for rows created without data, until Commit appends their data to the assembly's
        /// list.
        /// </summary>
        private bool _isNewExternalMetadataItemData;
        private readonly Serialization.ExternalMetadataAssemblyData _externalMetadataAssemblyData;
        private readonly uint _id;

        public bool IsNewExternalMetadataItemData
        {
            get { return _isNewExternalMetadataItemData; }
            private set { _isNewExternalMetadataItemData = value; }
        }

        public Serialization.ExternalMetadataAssemblyData ExternalMetadataAssemblyData
        {
            get { return _externalMetadataAssemblyData; }
        }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Value); }
        }

        public Serialization.ExternalMetadataItemData ExternalMetadataData
        {
            get
            {
                return _externalMetadataData;
            }
            set
            {
                // Reassigning the object that is already held is skipped, so the pending Name and
                // Value edits are not overwritten.
                if (_externalMetadataData != value)
                {
                    // The data is stored first so that the Name and Value setters, which require
                    // non-null data, accept the copied values.
                    _externalMetadataData = value;
                    if (HasExternalMetadata)
                    {
                        Name = _externalMetadataData.Name;
                        Value = _externalMetadataData.Value;
                    }
                    else
                    {
                        Name = null;
                        Value = null;
                    }
                }
            }
        }

        public bool HasExternalMetadata
        {
            get { return _externalMetadataData != null; }
        }

        public uint Id { get { return _id; } }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Edits are ignored while no data is attached; an accepted value stays in _name
                // until Commit copies it into the data object.
                if (ExternalMetadataData != null)
                {
                    _name = value;
                    NotifyOfPropertyChange(() => Name);
                }
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (ExternalMetadataData != null)
                {
                    _value = value;
                    NotifyOfPropertyChange(() => Value);
                }
            }
        }

        /// <summary>
        /// The checks run in order. With no data there is no error. An empty name gives the
        /// missing-name message. A trimmed name equal to another row's name for the same assembly
        /// data gives the duplicate message. For example, " Mass" and "Mass " clash, while "mass"
        /// and "Mass" do not, because == compares case-sensitively.
        /// </summary>
        protected override void Validate()
        {
            if (ExternalMetadataData == null)
            {
                Error = string.Empty;
                return;
            }

            if (string.IsNullOrEmpty(Name))
            {
                Error = Application.Current.TryFindResource("MissingExternalMetadataNameValidation").ToString();
                return;
            }

            if (_properties.ExternalMetadataItemViewModels.Any(a => a.ExternalMetadataAssemblyData == ExternalMetadataAssemblyData
                                                                      && a != this
                                                                      && a.Name != null
                                                                      && a.Name.Trim() == Name.Trim()))
            {
                Error = Application.Current.TryFindResource("DuplicateExternalMetadataNameValidation").ToString();
                return;
            }

            Error = string.Empty;
        }

        protected override void OnErrorChanged()
        {
            // Lets the owning properties view model update its combined validation state each time
            // this row's Error changes.
            _properties.NotifyOfValidationErrorsChanged();
        }

        public void Commit()
        {
            // Rows that have no data or that carry a validation error are not written back.
            if (ExternalMetadataData == null || !string.IsNullOrEmpty(Error))
                return;

            ExternalMetadataData.Name = _name;
            ExternalMetadataData.Value = _value;

            // The flag is cleared after the add, so a second Commit does not append the same data
            // twice.
            if (IsNewExternalMetadataItemData)
            {
                ExternalMetadataAssemblyData.ExternalMetadataList.Add(ExternalMetadataData);
                IsNewExternalMetadataItemData = false;
            }
        }

        public ExternalMetadataItemViewModel(PropertiesViewModel propertiesViewModel, Serialization.ExternalMetadataAssemblyData externalMetadataAssemblyData, Serialization.ExternalMetadataItemData externalMetadataData)
            : this(propertiesViewModel, externalMetadataAssemblyData)
        {
            _isNewExternalMetadataItemData = false;
            // Going through the property setter fills Name and Value. externalMetadataData must
            // not be null, because its Name is read directly on the next line.
            ExternalMetadataData = externalMetadataData;
            _name = externalMetadataData.Name;
            _value = externalMetadataData.Value;
        }

        public ExternalMetadataItemViewModel(PropertiesViewModel propertiesViewModel, Serialization.ExternalMetadataAssemblyData externalMetadataAssemblyData)
        {
            // A row built only with this constructor has no data yet, so it counts as new and
            // rejects Name and Value edits until ExternalMetadataData is set.
            _isNewExternalMetadataItemData = true;
            _properties = propertiesViewModel;
            // The Id is taken from the owning PropertiesViewModel once, at construction.
            _id = _properties.GetUniqueExternalMetadataItemViewModelId();
            _externalMetadataAssemblyData = externalMetadataAssemblyData;
        }
    }
}
