// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: what an action handler receives about the element and event that invoked it.
using System.Windows;

namespace Caliburn.Micro
{
    public class ActionExecutionContext
    {
        /// <summary>The element the action was raised on.</summary>
        public FrameworkElement Source { get; set; }
    }
}
