/*
 * Builds and owns the option view models shown in a properties panel, and keeps the enabled state
 * of three parallel-import options consistent with one another. The constructor subscribes to the
 * event aggregator, then uses a supplied option list or builds one from the import/export model.
 * It finds the three parallel options by their localized display names and sets their starting
 * enabled state. Each later ParallelProcessingUIUpdateMessage reruns the same enable logic with
 * the changed value. Dispose unsubscribes and disposes the option view models once.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.UI.Graphics.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Messages;

namespace SpinFire.UI.Graphics.ViewModels
{
	public abstract class PropertiesContainerViewModel : IDisposable, IHandle<ParallelProcessingUIUpdateMessage>
	{
		readonly IEventAggregator _events;
		readonly List<OptionViewModel> _options;

		/// <summary>
		/// These three stay null when no option has the matching display name, and
		/// UpdateParallelProcessingOptions then does nothing.
		/// </summary>
		readonly OptionViewModel _parallelImportAutoCPUsOptionViewModel;
		readonly OptionViewModel _parallelImportCPUPercentageOptionViewModel;
		readonly OptionViewModel _parallelImportEnableOptionViewModel;
		bool _isDisposed;
		public abstract void ApplySettings();

		[Browsable(false)]
		public List<OptionViewModel> Options
		{
			get { return _options; }
		}

		/// <summary>
		/// FirstOrDefault returns the first match in list order, so when display names repeat, only
		/// the earliest option is wired.
		/// </summary>
		void FindParallelProcessingOptions(string parallelImportEnableOptionDisplayName, string parallelImportAutoCPUsOptionDisplayName, string parallelImportCPUPercentageOptionDisplayName, out OptionViewModel parallelImportEnableOptionViewModel, out OptionViewModel parallelImportAutoCPUsOptionViewModel, out OptionViewModel parallelImportCPUPercentageOptionViewModel)
		{
			parallelImportEnableOptionViewModel = Options.FirstOrDefault(o => o.DisplayName != null && o.DisplayName == parallelImportEnableOptionDisplayName);
			parallelImportAutoCPUsOptionViewModel = Options.FirstOrDefault(o => o.DisplayName != null && o.DisplayName == parallelImportAutoCPUsOptionDisplayName);
			parallelImportCPUPercentageOptionViewModel = Options.FirstOrDefault(o => o.DisplayName != null && o.DisplayName == parallelImportCPUPercentageOptionDisplayName);
		}

		/// <summary>
		/// newValue replaces the stored value of the option named by optionThatWasChanged, and the
		/// other option's value is read from its view model; with None both are read. Any other
		/// enum value leaves both flags false, which disables both dependent options.
		/// </summary>
		void UpdateParallelProcessingOptions(ParallelProcessingUIUpdateMessage.ChangedOption optionThatWasChanged, bool newValue = false)
		{
			if( _parallelImportEnableOptionViewModel == null || _parallelImportAutoCPUsOptionViewModel == null || _parallelImportCPUPercentageOptionViewModel == null )
				return;

			bool parallelImportEnableCurrentValue = false;
			bool parallelImportAutoCPUsCurrentValue = false;
			switch( optionThatWasChanged )
			{
				case ParallelProcessingUIUpdateMessage.ChangedOption.None:
					// Value must hold a boxed bool here, or the cast throws.
					parallelImportEnableCurrentValue = (bool)_parallelImportEnableOptionViewModel.Value;
					parallelImportAutoCPUsCurrentValue = (bool)_parallelImportAutoCPUsOptionViewModel.Value;
					break;
				case ParallelProcessingUIUpdateMessage.ChangedOption.ParallelImportEnableOption:
					parallelImportEnableCurrentValue = newValue;
					parallelImportAutoCPUsCurrentValue = (bool)_parallelImportAutoCPUsOptionViewModel.Value;
					break;
				case ParallelProcessingUIUpdateMessage.ChangedOption.ParallelImportAutoCPUsOption:
					parallelImportEnableCurrentValue = (bool)_parallelImportEnableOptionViewModel.Value;
					parallelImportAutoCPUsCurrentValue = newValue;
					break;
			}

			_parallelImportAutoCPUsOptionViewModel.OptionModel.IsEnabled = parallelImportEnableCurrentValue; // Enable parallel processing options if enable is true
			// Example: enable true with auto true disables the percentage option; enable true with
			// auto false enables it; enable false disables both dependents.
			_parallelImportCPUPercentageOptionViewModel.OptionModel.IsEnabled = parallelImportEnableCurrentValue && !parallelImportAutoCPUsCurrentValue; // Percentage option is enabled only if enable is true and auto is false
			// IsEnabled is written on OptionModel, so the view model has to raise the change
			// itself for bindings on its IsEnabled to refresh.
			_parallelImportAutoCPUsOptionViewModel.NotifyOfPropertyChange( () => _parallelImportAutoCPUsOptionViewModel.IsEnabled );
			_parallelImportCPUPercentageOptionViewModel.NotifyOfPropertyChange( () => _parallelImportCPUPercentageOptionViewModel.IsEnabled );
		}

		/// <summary>
		/// The _isDisposed guard makes repeat calls no-ops; with disposing false only the flag is
		/// set.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;
			if (disposing)
			{
				_events.Unsubscribe(this);
				var options = Options;
				if( options != null )
				{
					options.Apply(o => o.Dispose());
				}
			}

			_isDisposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Skips settings that have a ParentOption and creates one view model per remaining
		/// setting. SupplementalInformation lists the display names of the import/export models
		/// that share the setting. Results are ordered by group, then position inside the group,
		/// then display name.
		/// </summary>
		public static List<OptionViewModel> CreateAggregateOptionViewModels(IEventAggregator events, IWindowManager windowManager, AggregateImportModel aggregateImportModel, IOptionPanelViewModel optionPanelViewModel)
		{
			return aggregateImportModel
				.AllSettingsByOptionName
				.Where( kvp => kvp.Value.OptionModel.ParentOption == null ) // Ignore Secondary options that are grouped under Primary option
				.Select( kvp =>
				{
					var sb = new StringBuilder();
					// Names "A" and "B" fold from the empty seed to " A, B,"; the Remove(0, 1)
					// below drops the leading space, and the final Remove replaces the trailing
					// comma with "." to give "A, B.". This needs at least one model: with none the
					// builder is empty and Remove(0, 1) throws.
					sb.Append( kvp.Value.ImportExportModels.Aggregate( sb.ToString(), ( c, proto ) => c + " " + proto.DisplayName + "," ) );
					sb.Remove( 0, 1 );
					OptionViewModel ovm = OptionViewModel.CreateOptionViewModel( kvp.Value.OptionModel, events, optionPanelViewModel, windowManager );
					ovm.SupplementalInformation = sb.Remove( sb.Length - 1, 1 ) + ".";
					return ovm;
				} )
				.OrderBy( o => o.OptionModel.GroupNumber )
				.ThenBy( o => o.OptionModel.OrderNumberInsideGroup )
				.ThenBy( o => o.DisplayName )
				.ToList();
		}

		public void Handle(ParallelProcessingUIUpdateMessage message)
		{
			if( Options == null )
				return; // Update UI only if models are loaded, this is return path for every options

			// The message handler will update the UI. You should call this message once a change in an option has been made programmatically/silently 
			// and you want the UI to reflect the change.
			UpdateParallelProcessingOptions( message.Changed, message.NewValue );
		}

		/// <summary>
		/// A non-null options list is used as given for either model kind. Otherwise a
		/// non-aggregate model contributes only its top-level options, in the model's own order and
		/// without sorting.
		/// </summary>
		protected PropertiesContainerViewModel(IEventAggregator events, IWindowManager windowManager, ImportExportModel importExportModel, IOptionPanelViewModel optionPanelViewModel, List<OptionViewModel> options = null)
		{
			_events = events;
			_events.Subscribe( this );
			var aggregate = importExportModel as AggregateImportModel;
			if (aggregate != null)
				_options = options ?? CreateAggregateOptionViewModels(events, windowManager, aggregate, optionPanelViewModel);
			else
				_options = options ?? importExportModel.GetOptions().Where( o => o.ParentOption == null ).Select( o => OptionViewModel.CreateOptionViewModel( o, events, optionPanelViewModel, windowManager ) ).ToList();

			// The three names are looked up through application resources, so matching follows
			// whatever display text the current resources define.
			string parallelImportEnableOptionDisplayName = Application.Current.TryFindResource( "ImportParallelImportEnableDisplayName" ).ToString();
			string parallelImportAutoCPUsOptionDisplayName = Application.Current.TryFindResource( "ImportParallelImportAutoCPUsDisplayName" ).ToString();
			string parallelImportCPUPercentageOptionDisplayName = Application.Current.TryFindResource( "ImportParallelImportCPUPercentageDisplayName" ).ToString();
			FindParallelProcessingOptions( parallelImportEnableOptionDisplayName, parallelImportAutoCPUsOptionDisplayName, parallelImportCPUPercentageOptionDisplayName, out _parallelImportEnableOptionViewModel, out _parallelImportAutoCPUsOptionViewModel, out _parallelImportCPUPercentageOptionViewModel );
			// Runs only after all three fields are assigned, so the starting enabled state comes
			// from the options' stored values.
			UpdateParallelProcessingOptions( ParallelProcessingUIUpdateMessage.ChangedOption.None ); // init enable/disable state
		}
	}
}
