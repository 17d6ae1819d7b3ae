using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;

namespace SpinFire.Viewer.Views.Analysis.RuleBasedColoring
{
    /// <summary>
    /// The rule-based colouring of RuleBasedColoringViewModel: the rule tree (the selected rule is
    /// the one Add adds below, Edit and Remove act on), how matching, non-matching and not-
    /// available parts are coloured; Analyze, Reset and Close.
    /// </summary>
    public partial class RuleBasedColoringView : MetroWindow
    {
        public RuleBasedColoringView()
        {
            InitializeComponent();
            Rules.SelectedItemChanged += (s, e) => ((RuleBasedColoringViewModel)DataContext).SelectedRule = e.NewValue as RuleBasedColoringItemViewModel;
        }
    }
}
