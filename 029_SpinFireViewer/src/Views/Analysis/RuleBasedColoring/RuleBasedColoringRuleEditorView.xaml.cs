using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis.RuleBasedColoring
{
    /// <summary>
    /// The rule editor dialog of RuleBasedColoringRuleEditorViewModel: the rule's relationship, its
    /// CAD or physical property, what it is compared with (a value, as a number, percentage or
    /// text, or another property) and how; OK once the rule is valid, Cancel.
    /// </summary>
    public partial class RuleBasedColoringRuleEditorView : MetroWindow
    {
        public RuleBasedColoringRuleEditorView()
        {
            InitializeComponent();
        }
    }
}
