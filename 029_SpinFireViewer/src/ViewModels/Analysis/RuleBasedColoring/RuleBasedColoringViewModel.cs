using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Analysis.RuleBasedColoring;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using SpinFire.IO.Models.Analysis.RuleBasedColoring;
using ColorOptionType = SpinFire.Graphics.Models.Analysis.RuleBasedColoring.RuleBasedColoringModel.ColorOptionType;

namespace SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;

/// <summary>
/// The rule-based colouring dialog. It holds the rule tree under one root (the saved rules are
/// loaded on opening and saved on each analysis), edits rules through the rule editor, and hands
/// the tree to the document's RuleBasedColoringModel, which colours the parts and fills the
/// match, no-match and not-available tables shown in the results window.
/// </summary>
public class RuleBasedColoringViewModel : Screen, IRuleBasedColoringViewModel
{
    private readonly IWindowManager windowManager;
    private readonly IEventAggregator events;
    private readonly Document3DBrowserViewModel document3DBrowserViewModel;
    private readonly Graphics3DModel graphics3DModel;
    private readonly RuleBasedColoringModel ruleBasedColoringModel;
    private RuleBasedColoringItemViewModel selectedRule;
    private float processingValue;

    public RootItemViewModel Root { get; } = new RootItemViewModel();

    public RuleBasedColoringItemViewModel SelectedRule
    {
        get => selectedRule;
        set
        {
            selectedRule = value;
            NotifyOfPropertyChange(() => SelectedRule);
        }
    }

    public float ProcessingValue => processingValue;

    public bool ResetEnabled => ruleBasedColoringModel.ResetEnabled;

    public ColorOptionType MatchColorType { get => ruleBasedColoringModel.MatchColorType; set => ruleBasedColoringModel.MatchColorType = value; }

    public ColorOptionType NoMatchColorType { get => ruleBasedColoringModel.NoMatchColorType; set => ruleBasedColoringModel.NoMatchColorType = value; }

    public ColorOptionType NotAvailableColorType { get => ruleBasedColoringModel.NotAvailableColorType; set => ruleBasedColoringModel.NotAvailableColorType = value; }

    public RuleBasedColoringViewModel(IWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
    {
        this.windowManager = windowManager;
        this.events = events;
        this.document3DBrowserViewModel = document3DBrowserViewModel;
        graphics3DModel = document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas.Graphics3DModel;
        ruleBasedColoringModel = new RuleBasedColoringModel(graphics3DModel) { RuleBasedColoringViewModel = this };

        var rulesModel = new RulesModel();
        if (rulesModel.LoadRulesData(null, out _))
        {
            foreach (var ruleModel in rulesModel.Rules)
                Root.Children.Add(new RuleBasedColoringItemViewModel(graphics3DModel, ruleModel, Root));
        }
    }

    public static void OpenRuleBasedColoringsDialog(IWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
    {
        windowManager.ShowWindow(new RuleBasedColoringViewModel(windowManager, events, document3DBrowserViewModel)
        { DisplayName = Application.Current.TryFindResource("RuleBasedColoring")?.ToString() });
    }

    public void NotifyOfProcessingValueChanged(float value)
    {
        processingValue = value;
        NotifyOfPropertyChange(() => ProcessingValue);
    }

    /// <summary>
    /// The new rule goes under the selected rule, or at the top level when none is selected.
    /// </summary>
    public void AddRule()
    {
        var parent = SelectedRule ?? Root;
        var rule = OpenRuleEditor(new RuleBasedColoringItemViewModel(graphics3DModel, new RuleModel(), parent));
        if (rule == null)
            return;

        parent.IsExpanded = true;
        parent.Children.Add(rule);
    }

    public void EditRule()
    {
        if (SelectedRule?.Parent == null)
            return;

        var rule = OpenRuleEditor(SelectedRule);
        if (rule == null)
            return;

        var siblings = SelectedRule.Parent.Children;
        siblings[siblings.IndexOf(SelectedRule)] = rule;
        SelectedRule = rule;
    }

    public void RemoveRule()
    {
        if (SelectedRule?.Parent == null)
            return;

        SelectedRule.Parent.Children.Remove(SelectedRule);
        SelectedRule.Dispose();
        SelectedRule = null;
    }

    /// <summary>
    /// Colours every part by the rules and opens the results. The rules are saved first, so they
    /// come back the next time the dialog opens.
    /// </summary>
    public async void Analyze()
    {
        if (Root.Children.Count == 0)
            return;

        var stopWatch = Stopwatch.StartNew();
        var rulesModel = new RulesModel();
        rulesModel.Rules.AddRange(Root.Children.Select(x => x.GetRuleModel()));
        string fileName = null;
        rulesModel.Save(ref fileName, out _);

        var rules = GetRuleModels(Root.Children);
        var allRules = Flatten(rules).ToList();
        ruleBasedColoringModel.Rules = rules;
        ruleBasedColoringModel.RuleBasedColoringRuleModel = allRules;
        ruleBasedColoringModel.HasAnyPhysicalRule = allRules.Any(x => x.PropertyType == RulePropertyType.Physical || x.OtherPropertyType == RulePropertyType.Physical);
        ruleBasedColoringModel.HasAnyCADRule = allRules.Any(x => x.PropertyType == RulePropertyType.CAD || x.OtherPropertyType == RulePropertyType.CAD);

        var cts = new CancellationTokenSource();
        await TaskUtilities.ExecuteWithBusyIndicatorAsync(events, () => ruleBasedColoringModel.Analyze(cts.Token),
            Application.Current.TryFindResource("RuleBasedColoring")?.ToString(), false, cts, true);
        NotifyOfPropertyChange(() => ResetEnabled);

        TelemetryManager.TrackEvent(TelemetryManager.AnalysisTool, graphics3DModel.TelemetryId, new Dictionary<string, string> { { TelemetryManager.Type, TelemetryManager.RuleBasedColoring } }, new Dictionary<string, double> { { TelemetryManager.Timing, stopWatch.ElapsedMilliseconds } });

        if (cts.IsCancellationRequested)
            return;

        windowManager.ShowWindow(new RuleBasedColoringResultsViewModel(document3DBrowserViewModel,
            ruleBasedColoringModel.MatchDataTable, ruleBasedColoringModel.NoMatchDataTable, ruleBasedColoringModel.NotAvailableDataTable,
            ruleBasedColoringModel.MatchAssemblyItemModels.ToList(), ruleBasedColoringModel.NoMatchAssemblyItemModels.ToList(), ruleBasedColoringModel.NotAvailableAssemblyItemModels.ToList(),
            ruleBasedColoringModel.ColumnsToTranslate.ToList())
        { DisplayName = Application.Current.TryFindResource("RuleBasedColoringResults")?.ToString() });
    }

    public void Reset()
    {
        ruleBasedColoringModel.Reset();
        NotifyOfPropertyChange(() => ResetEnabled);
    }

    public void Cancel()
    {
        TryClose();
    }

    protected override void OnDeactivate(bool close)
    {
        if (close)
            Reset();

        base.OnDeactivate(close);
    }

    /// <summary>
    /// Turns the rule tree into the colouring model's rules. A rule without children has no
    /// children list (that is how the model finds the leaves), top-level rules have no parent, and
    /// the first top-level rule is the one on top whose result the others are joined to.
    /// </summary>
    public static List<RuleBasedColoringRuleModel> GetRuleModels(IEnumerable<RuleBasedColoringItemViewModel> items, RuleBasedColoringRuleModel parent = null)
    {
        var rules = new List<RuleBasedColoringRuleModel>();
        foreach (var item in items)
        {
            var cultureName = item.CADValueCultureName;
            var rule = new RuleBasedColoringRuleModel
            {
                Name = item.PropertyName,
                PropertyName = item.PropertyName,
                PropertyType = item.PropertyType,
                RuleValue = item.RuleValue,
                IsPercentage = item.IsPercentage,
                Relationship = item.Relationship,
                CADValueMetadataType = item.CADValueMetadataType,
                OtherValueMetadataType = item.OtherValueMetadataType,
                CompareArgument = item.CompareArgument,
                CompareFunction = item.CompareFunction,
                OtherPropertyType = item.OtherPropertyType,
                OtherPropertyName = item.OtherPropertyName,
                CultureInfo = string.IsNullOrEmpty(cultureName) || cultureName == "CurrentCulture" ? CultureInfo.CurrentCulture : new CultureInfo(cultureName),
                Parent = parent,
                IsOnTop = parent == null && rules.Count == 0,
            };
            if (item.Children.Count > 0)
                rule.Children = GetRuleModels(item.Children, rule);
            rules.Add(rule);
        }

        return rules;
    }

    private static IEnumerable<RuleBasedColoringRuleModel> Flatten(IEnumerable<RuleBasedColoringRuleModel> rules)
    {
        return rules.SelectMany(x => new[] { x }.Concat(x.Children == null ? Enumerable.Empty<RuleBasedColoringRuleModel>() : Flatten(x.Children)));
    }

    /// <summary>
    /// Opens the editor on a copy of the rule; returns the edited rule, or null when cancelled.
    /// The editor offers the attribute names of all parts and the values each one takes.
    /// </summary>
    private RuleBasedColoringItemViewModel OpenRuleEditor(RuleBasedColoringItemViewModel rule)
    {
        var attributes = graphics3DModel.Scene.Children
            .SelectMany(x => x.GetAllAssemblyItemsByType(AssemblyItemModel.AssemblyItemType.Part))
            .SelectMany(x => x.GetAttributes()).ToList();
        var uniqueAttributes = attributes.GroupBy(x => x.Name).Select(x => x.First()).ToList();
        var valuesByName = attributes.GroupBy(x => x.Name).ToDictionary(x => x.Key, x => x.Select(a => a.Value).Distinct().ToList());

        var editor = new RuleBasedColoringRuleEditorViewModel(uniqueAttributes, valuesByName, rule)
        { DisplayName = Application.Current.TryFindResource("RuleBasedColoring")?.ToString() };
        // The editor's copy is disposed when the editor closes, so a fresh copy is returned.
        return windowManager.ShowDialog(editor) == true ? editor.RuleBasedColoringItemViewModel.Clone() : null;
    }
}
