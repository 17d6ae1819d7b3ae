/*
 * Base for imports that go through HPS Exchange. It turns a file either into a CAD model placed in
 * the 3D scene or into plain graphics collected in a name-keyed dictionary. ImportGraphicsModels
 * gets the file's configurations, reading them through GetConfigurations when the caller gives
 * none, and sends each one to Import3DModel. Import3DModel picks the CAD path (ImportCADModel) or
 * the graphics path by the configuration's ImportAction. GetImportOptionsKit starts the kit that
 * derived format models extend by overriding it and calling base. Thumbnail, surface and
 * static-model flags live on the shared exchangeOptions object. TrueColorMode is stored by
 * GetConfigurations and read when the kit is built.
 */
using Caliburn.Micro;
using static HPS.Exchange;
using SpinFire.Common.Models;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.IO.Options.Interfaces;
using SpinFire.IO.Options.Visualization;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
	public partial class ExchangeImportModel : ImportModel, IExchangeImportModel
	{
		/// <summary>
		/// Derived models pass their typed options object through to here and keep their own
		/// reference to it. Changes made through either reference are seen by both.
		/// </summary>
		private readonly IExchangeOptions exchangeOptions;
		/// <summary>
		/// Chooses between two paths by ImportAction. Import, ImportSubassembly and LoadMissingPart
		/// go to ImportCADModel, which attaches the result to the scene and leaves
		/// graphicsModelsByName untouched. Every other action builds graphics and adds them to the
		/// dictionary. Returns false with errorMessage set when the chosen path fails.
		/// </summary>
		protected bool Import3DModel(ImportConfigurationModel importConfigurationModel, IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, bool isIncrementalLoad,
							          Visualization3DOptions visualization3DOptions, ProgressNotifierModel progressNotifierModel, ref Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage,
							          CancellationToken cancellationToken)
		{
			if (importConfigurationModel.ImportAction == ImportAction.Import || importConfigurationModel.ImportAction == ImportAction.ImportSubassembly
				|| importConfigurationModel.ImportAction == ImportAction.LoadMissingPart)
			{
				// A separate notifier is seeded with the caller's current progress and step, so
				// the CAD import continues reporting from where overall progress stands.
				var progress = new ProgressNotifierModel(events, progressNotifierModel.CurrentProgress, progressNotifierModel.ProgressStep);

				return ImportCADModel(importConfigurationModel,
									  events,
									  filePath,
									  isIncrementalLoad,
									  progress,
									  out errorMessage,
									  cancellationToken);
			}
			else
			{
				// On failure nothing is added and false goes back to the caller, which then stops.
				// loadOnlyAssemblyTree, incremental load and the cancellation token are all passed
				// through.
				if (!Managers.ManagerBase.Import3DGraphics(events, filePath, loadOnlyAssemblyTree, importConfigurationModel.Configurations, this, visualization3DOptions, progressNotifierModel, out var graphics, out errorMessage, configurationDisplayName: importConfigurationModel.ConfigurationDisplayName, isIncrementalLoad: isIncrementalLoad, cancellationToken: cancellationToken))
				{
					return false;
				}

				if (graphics != null)
				{
					// The key is the configuration's display name, or the file name when there is
					// none. Dictionary.Add throws if two configurations produce the same key, for
					// example two unnamed configurations of one file.
					graphicsModelsByName.Add(importConfigurationModel.ConfigurationDisplayName ?? ZlpPathHelper.GetFileNameFromFilePath(filePath), graphics);
				}

				return true;
			}
		}

		/// <summary>
		/// Same graphics path as the configuration-based overload, but without cancellation or
		/// incremental load. The bool returned by Import3DGraphics is not checked: only
		/// errorMessage reports a failure, and graphics are added only when they are not null.
		/// </summary>
		private void Import3DModel(IEventAggregator events, string filePath, string configurationDisplayName, string[] configurations, Visualization3DOptions visualization3DOptions,
										  ProgressNotifierModel progressNotifierModel, ref Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, bool loadOnlyAssemblyTree = false)
		{
			Managers.ManagerBase.Import3DGraphics(events, filePath, loadOnlyAssemblyTree, configurations, this, visualization3DOptions, progressNotifierModel,
												  out var graphics, out errorMessage, configurationDisplayName: configurationDisplayName);

			if (graphics != null)
			{
				graphicsModelsByName.Add(configurationDisplayName ?? ZlpPathHelper.GetFileNameFromFilePath(filePath), graphics);
			}
		}

		/// <summary>
		/// Imports the file as a CAD model, then attaches it according to ImportAction: as a new
		/// scene item, onto the existing subassembly target, or into that target's missing parts.
		/// ImportedCADModel gets the imported model for Import and ImportSubassembly and null for
		/// LoadMissingPart. On a false return ImportedCADModel is left unchanged.
		/// </summary>
		private bool ImportCADModel(ImportConfigurationModel importConfigurationModel, IEventAggregator events, string filePath, bool bLoadAssemblyOnly,
									 ProgressNotifierModel progressNotifierModel, out string errorMessage, CancellationToken cancellationToken)
		{
			if (!Managers.ManagerBase.Import(events, filePath, false, importConfigurationModel.Configurations, exchangeImportModel: this, progressNotifierModel: progressNotifierModel, out HPS.Exchange.CADModel importCADModel,
												out errorMessage, loadOnlyAssemblyTree: bLoadAssemblyOnly,
												subassemblyTargetModel: importConfigurationModel.ImportConfigurationsModel.SubassemblyTargetModel, cancellationToken: cancellationToken))
			{
				return false;
			}

			// Random colors should only be reassigned if adding to the CAD model
			if (this is IRandomColors randomColorsModel && randomColorsModel.RandomColors) Managers.ManagerBase.ReassignRandomColors(importCADModel);

			// If we are importing a CAD model, then we need to attach it to a new 3dGraphicsModel and attach it to the tree
			// If we are importing a subassembly, then we need to find the associated CAD Model item and use it to attach the subassembly object
			// If we are loading a missingpart, then we need to add the part to the associated CAD model item's missingparts model
			if (importConfigurationModel.ImportAction == ImportAction.Import)
			{
				// The display name falls back in order: the configuration's display name, then the
				// real file name of the configuration set, then the file name taken from filePath.
				// The scene item returned by the attach call is kept on the configuration.
				var importDisplayName = importConfigurationModel.ConfigurationDisplayName ?? importConfigurationModel.ImportConfigurationsModel.RealFileName ?? ZlpPathHelper.GetFileNameFromFilePath(filePath);
				Managers.ManagerBase.SetImportDisplayName(importCADModel, importDisplayName);
				importConfigurationModel.LastImportedCADModelItemModel = importConfigurationModel.ImportConfigurationsModel.Graphics3DModelForImport.AttachCADModelToScene(importCADModel, importDisplayName, importConfigurationModel.ImportConfigurationsModel.ModellingMatrix);
			}
			else if (importConfigurationModel.ImportAction == ImportAction.ImportSubassembly)
			{
				// The target is checked only after the file has already been imported. A missing
				// target returns false with the application resource text
				// "SubassemblyDoesNotExist", and the imported model is not attached.
				if (importConfigurationModel.ImportConfigurationsModel.SubassemblyTargetModel == null)
				{
					errorMessage = System.Windows.Application.Current.TryFindResource("SubassemblyDoesNotExist").ToString();
					return false;
				}

				// Attaches to the same subassembly target that was handed to the Import call
				// above. importCADModel is still stored as ImportedCADModel below.
				importConfigurationModel.LastImportedCADModelItemModel = importConfigurationModel.ImportConfigurationsModel.Graphics3DModelForImport.AttachLoadedSubassembly(importConfigurationModel.ImportConfigurationsModel.SubassemblyTargetModel);
			}
			else if (importConfigurationModel.ImportAction ==  ImportAction.LoadMissingPart)
			{
				if (importConfigurationModel.ImportConfigurationsModel.SubassemblyTargetModel == null)
				{
					errorMessage = System.Windows.Application.Current.TryFindResource("SubassemblyDoesNotExist").ToString();
					return false;
				}

				// The part now belongs to the target's missing-parts list, so null is stored as
				// ImportedCADModel for this action.
				importConfigurationModel.ImportConfigurationsModel.SubassemblyTargetModel.AddMissingPart(importCADModel, progressNotifierModel);
				importCADModel = null;
			}

			importConfigurationModel.ImportedCADModel = importCADModel;
			return true;
		}

		private void Import2DModel(IEventAggregator events, string filePath, string configurationDisplayName, Import2DSettings import2DSettings, ref Dictionary<string, GraphicsModel> graphicsModelsByName, Visualization2DOptions visualization2DOptions, out string errorMessage, CancellationToken cancellationToken)
		{
			Managers.ManagerBase.Import2DGraphics(events, filePath, configurationDisplayName, import2DSettings, this, visualization2DOptions, out var graphics, out errorMessage, cancellationToken);

			// The graphics are not added if cancellation was requested, even when the import
			// produced them.
			if (graphics != null && !cancellationToken.IsCancellationRequested)
			{
				// The name helper is given the current dictionary as well as the configuration
				// name.
				graphicsModelsByName.Add(ManagerBase.GetGraphicsNameFromFilePathOrConfigurationName(graphicsModelsByName, configurationDisplayName), graphics);
			}
		}

		/// <summary>
		/// Reads the file's configurations unless the caller gives them, then imports each one in
		/// turn; the first that fails ends the import with its message. Cancellation returns false
		/// with an empty message.
		/// </summary>
		public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel,
												   Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out Dictionary<string, GraphicsModel> graphicsModelsByName,
												   out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
		{
			// Both out values are set before any early return, so callers always get a non-null
			// dictionary. After a failure or cancellation it can still hold the configurations
			// imported before it.
			graphicsModelsByName = new Dictionary<string, GraphicsModel>();
			errorMessage = null;
			// When the caller passes configurations, GetConfigurations is skipped and
			// TrueColorMode keeps its previous value instead of following visualization3DOptions.
			if (importConfigurationsModel == null && !GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out importConfigurationsModel, out errorMessage))
			{
				return false;
			}

			foreach (ImportConfigurationModel configurationModel in importConfigurationsModel.Configurations)
			{
				// Cancellation is checked only between configurations. A configuration that is
				// already running receives the token itself.
				if (cancellationToken.IsCancellationRequested)
				{
					errorMessage = string.Empty;
					return false;
				}

				if (!Import3DModel(configurationModel, events, filePath, loadOnlyAssemblyTree, isIncrementalLoad, visualization3DOptions, progressNotifierModel,
								   ref graphicsModelsByName, out errorMessage, cancellationToken))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Read by SetSearchDirectories in derived models. When it is empty, relative search
		/// folders are passed as written and the file's own folder is not added.
		/// </summary>
		public string FilePath { get; set; }

		public bool PreventThumbnailCreation { get => exchangeOptions.PreventThumbnailCreation; set => exchangeOptions.PreventThumbnailCreation = value; }

		public bool LoadSurfacesOnDemand { get => exchangeOptions.LoadSurfacesOnDemand; set => exchangeOptions.LoadSurfacesOnDemand = value; }

		public bool StaticModelEnabled { get => exchangeOptions.StaticModelEnabled; set => exchangeOptions.StaticModelEnabled = value; }

		/// <summary>
		/// Set by GetConfigurations from the 3D visualization options, and false when those options
		/// are null. GetImportOptionsKit reads it.
		/// </summary>
		public bool TrueColorMode { get; set; }

		public virtual ImportOptionsKit GetImportOptionsKit()
		{
			// Called before the kit reads any option values.
			InitializeOptions();

			// Derived overrides call this first and chain their own settings onto the kit it
			// returns.
			return ImportOptionsKit.GetDefault()
						           .SetTrueColorMode(TrueColorMode)
								   .SetSolids(exchangeOptions.Solids)
						           .SetSurfaces(exchangeOptions.Surfaces);
		}

		public override bool GetConfigurations(string filePath, IO.Options.Visualization.Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
		{	
			// Stored before the configurations are read, so any kit built afterwards uses the
			// current visualization setting.
			TrueColorMode = visualization3DOptions?.TrueColorMode ?? false;
			return Managers.ManagerBase.GetImportConfigurations(this, filePath, out importConfigurationsModel, out errorMessage);
		}

		public override ImportModel Copy()
		{
			// The new model gets the same exchangeOptions object and options model, not new ones,
			// before the base Copy overload runs.
			return Copy(new ExchangeImportModel(Name, exchangeOptions, (ImportExportOptionsModel)OptionsModel));
		}

		/// <summary>
		/// Being private protected, it can be constructed only by derived classes in this assembly.
		/// Each derived class shown hands its typed options object through as exchangeOptions.
		/// </summary>
		private protected ExchangeImportModel(string name, IExchangeOptions exchangeOptions, ImportExportOptionsModel optionsModel) : base(name, optionsModel)
		{
			this.exchangeOptions = exchangeOptions;
		}
	}
}
