using System;
using System.ComponentModel;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace SpinFire.UI.Options.Descriptors
{
    /// <summary>
    /// Describes the ViewerSetting property
    /// </summary>
    public class ViewerSettingPropertyDescriptor : ImporterOptionPropertyDescriptor
    {

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <returns></returns>
        public override AttributeCollection Attributes
        {
            // Unlike the importer base, every option here goes under the category the view model
            // reports, with no fallback to Misc.
            get
            {
                // A new collection on every read; PropertyOrder keeps the grid in the order
                // numbers were handed out.
                return new AttributeCollection(new Attribute[]
                {
                    new CategoryAttribute(OptionViewModel.GetGroupName()),
                    new PropertyOrderAttribute(Number)
                });
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewerSettingPropertyDescriptor" /> class.
        /// </summary>
        /// <param name="optionViewModel">The option view model.</param>
        /// <param name="number">The property order.</param>
        public ViewerSettingPropertyDescriptor(OptionViewModel optionViewModel, int number) : base(optionViewModel, number)
        {
            // The base constructor already sets this, so the assignment has no further effect.
            OptionViewModel = optionViewModel;
        }
    }
}
