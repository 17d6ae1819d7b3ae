/*
 * Wraps one FrameworkElement that is fixed at construction by a readonly field and a getter-only
 * property. Null is stored without any check.
 */
using System.Windows;

namespace SpinFire.Workspace.Messages
{
    public class CoveredFrameworkElementMessage
    {
        readonly FrameworkElement coveredFrameWorkElement;

        public FrameworkElement CoveredFrameWorkElement
        {
            get { return this.coveredFrameWorkElement; }
        }

        public CoveredFrameworkElementMessage(FrameworkElement coveredFrameWorkElement)
        {
            this.coveredFrameWorkElement = coveredFrameWorkElement;
        }
    }
}
