using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Analysis.RuleBasedColoring;

namespace SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;

/// <summary>
/// The rule-based colouring window: the rule tree under Root, run over the selected parts (all
/// parts without a selection) by the document's colouring model, whose three tables open in the
/// results window. Reset gives the parts their colours back.
/// </summary>
public class RuleBasedColoringViewModel : Screen, IRuleBasedColoringViewModel
{
    private readonly IEventAggregator _events;
    private readonly IWindowManager _windowManager;
    private readonly Document3DBrowserViewModel _document3DBrowserViewModel;
    private float _processingValue;

    public RuleBasedColoringModel RuleBasedColoringModel { get; }

    public RootItemViewModel Root { get; } = new RootItemViewModel();

    /// <summary>Progress of the running analysis.</summary>
    public float ProcessingValue
    {
        get => _processingValue;
        private set
        {
            _processingValue = value;
            NotifyOfPropertyChange(() => ProcessingValue);
        }
    }

    public bool ResetEnabled => RuleBasedColoringModel.ResetEnabled;

    public static void OpenRuleBasedColoringsDialog(IWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
    {
        windowManager.ShowWindow(new RuleBasedColoringViewModel(windowManager, events, document3DBrowserViewModel)
        {
            DisplayName = Application.Current.TryFindResource("RuleBasedColoring")?.ToString()
        });
    }

    public void NotifyOfProcessingValueChanged(float value) => Execute.OnUIThread(() => ProcessingValue = value);

    /// <summary>The rule tree as the model reads it: one node per item, children in order.</summary>
    private static RuleBasedColoringRuleModel ToRuleModel(RuleBasedColoringItemViewModel item, RuleBasedColoringRuleModel parent)
    {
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
            Parent = parent,
            IsOnTop = parent == null
        };
        rule.Children = item.Children.Select(child => ToRuleModel(child, rule)).ToList();
        return rule;
    }

    public async void Analyze()
    {
        RuleBasedColoringModel.Rules = new List<RuleBasedColoringRuleModel> { ToRuleModel(Root, null) };
        var cancellationTokenSource = new CancellationTokenSource();

        await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () => RuleBasedColoringModel.Analyze(cancellationTokenSource.Token),
            $"{Application.Current.TryFindResource("RuleBasedColoring")}...");

        NotifyOfPropertyChange(() => ResetEnabled);
        _windowManager.ShowWindow(new RuleBasedColoringResultsViewModel(_document3DBrowserViewModel,
            RuleBasedColoringModel.MatchDataTable, RuleBasedColoringModel.NoMatchDataTable, RuleBasedColoringModel.NotAvailableDataTable,
            RuleBasedColoringModel.MatchAssemblyItemModels, RuleBasedColoringModel.NoMatchAssemblyItemModels,
            RuleBasedColoringModel.NotAvailableAssemblyItemModels, RuleBasedColoringModel.ColumnsToTranslate));
    }

    public void Reset()
    {
        RuleBasedColoringModel.Reset();
        NotifyOfPropertyChange(() => ResetEnabled);
    }

    public RuleBasedColoringViewModel(IWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
    {
        _windowManager = windowManager;
        _events = events;
        _document3DBrowserViewModel = document3DBrowserViewModel;
        RuleBasedColoringModel = new RuleBasedColoringModel(document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas.Graphics3DModel)
        {
            RuleBasedColoringViewModel = this
        };
    }
}
