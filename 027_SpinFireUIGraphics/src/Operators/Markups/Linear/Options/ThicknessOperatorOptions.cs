/*
 * Adds an IncludeEnclosedAssemblyItems flag to distance options and raises
 * IncludeEnclosedAssemblyItemsChanged, carrying the new value, only when the value actually
 * changes.
 */
using System;
using SpinFire.UI.Graphics.EventArguments;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear.Options
{
    public class ThicknessOperatorOptions : DistanceOperatorOptions
    {
        private bool _includeEnclosedAssemblyItems;

        public event EventHandler<IncludeEnclosedAssemblyItemsEventArgs> IncludeEnclosedAssemblyItemsChanged;

        public bool IncludeEnclosedAssemblyItems
        {
            get => _includeEnclosedAssemblyItems;
            set
            {
                if (_includeEnclosedAssemblyItems != value)
                {
                    _includeEnclosedAssemblyItems = value;
                    IncludeEnclosedAssemblyItemsChanged?.Invoke(this, new IncludeEnclosedAssemblyItemsEventArgs(_includeEnclosedAssemblyItems));
                }
            }
        }

        /// <summary>
        /// The field is already false, so this assignment raises no event.
        /// </summary>
        public ThicknessOperatorOptions() => IncludeEnclosedAssemblyItems = false;
    }
}
