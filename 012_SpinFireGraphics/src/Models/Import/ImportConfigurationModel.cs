/*
 * Holds the state of one importable configuration: its names, document type, index, the HPS model
 * read for it, the chosen import action, the Exchange CAD model with its length units, and the
 * assembly root items built from it. The constructors chain to the basic one, which sets the
 * action to None. The HPS-model and XElement variants then add their extra value. Disposal follows
 * the standard pattern. A disposing call drops every reference and deletes the HPS model, so that
 * model belongs to this object. A second call does nothing.
 */
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SpinFire.Graphics.Models.Import;

public class ImportConfigurationModel : IDisposable
{
    private bool _disposed;

    private HPS.Exchange.CADModel _importedCADModel;

    private DocumentType _documentType;

    public DocumentType DocumentType => _documentType;

    private string[] _configurations;

    public string[] Configurations
    {
        get => _configurations;
        private set => _configurations = value;
    }

    private string _configurationDisplayName;

    public string ConfigurationDisplayName
    {
        get => _configurationDisplayName;
        private set => _configurationDisplayName = value;
    }

    private XElement _documentElement;

    public XElement DocumentElement
    {
        get => _documentElement;
        private set => _documentElement = value;
    }

    private ImportConfigurationsModel _importConfigurationsModel;

    public ImportConfigurationsModel ImportConfigurationsModel
    {
        get => _importConfigurationsModel;
        private set => _importConfigurationsModel = value;
    }

    private readonly int _configurationIndex;

    public int ConfigurationIndex => _configurationIndex;

    private HPS.Model _hpsModel;

    internal HPS.Model HPSModel
    {
        get => _hpsModel;
        set => _hpsModel = value;
    }

    /// <summary>The model read for the configuration (the HPS model), which a drawing can take in as it is.</summary>
    public HPS.Model LoadedModel => HPSModel;

    private ImportAction _importAction;

    public ImportAction ImportAction
    {
        get => _importAction;
        set => _importAction = value;
    }

    /// <summary>
    /// Setting the CAD model also recomputes ImportedUnits, so the two never get out of step.
    /// </summary>
    public HPS.Exchange.CADModel ImportedCADModel
    {
        get => _importedCADModel;
        set
        {
            _importedCADModel = value;
            // Null clears the units. Otherwise they are whatever GetImportedLengthUnits reports
            // for the new model.
            ImportedUnits = _importedCADModel == null ? null : _importedCADModel.GetImportedLengthUnits();
        }
    }

    /// <summary>
    /// The getter returns the last item in ImportedCADModelItemModels, or null when the list is
    /// empty. The setter appends instead of replacing, so every value ever assigned stays in the
    /// list.
    /// </summary>
    public SpinFire.Graphics.Models.Assembly.CADSubAssemblyRootItemModel LastImportedCADModelItemModel
    {
        get => ImportedCADModelItemModels.LastOrDefault();

        set
        {
            ImportedCADModelItemModels.Add(value);
        }
    }

    private double? _importedUnits;

    public double? ImportedUnits
    {
        get => _importedUnits;
        private set => _importedUnits = value;
    }

    private readonly List<CADSubAssemblyRootItemModel> _importedCADModelItemModels = new();
    public List<CADSubAssemblyRootItemModel> ImportedCADModelItemModels
    {
        get => _importedCADModelItemModels;
    }

    private Dictionary<string, ExternalMetadataAssemblyData> _externalMetadataAssemblyDataById;
    public Dictionary<string, ExternalMetadataAssemblyData> ExternalMetadataAssemblyDataByID
    {
        get => _externalMetadataAssemblyDataById;
        set => _externalMetadataAssemblyDataById = value;
    }

    /// <summary>The graphics read for the configuration that an open drawing takes in (set when the action is Import).</summary>
    public GraphicsModel GraphicsLayout { get; set; }

    private readonly bool _isShattered;
    public bool IsShattered => _isShattered;

    /// <summary>
    /// The _disposed flag makes repeated calls do nothing. Only a disposing call releases anything,
    /// because a finalizer call must not touch other managed objects.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            Configurations = null;
            ConfigurationDisplayName = null;
            DocumentElement = null;
            ImportConfigurationsModel = null;
            if (HPSModel != null)
            {
                // The model is deleted in HPS before its handle is disposed, so anything else
                // still holding this model cannot use it after disposal.
                HPSModel.Delete();
                HPSModel.Dispose();
                HPSModel = null;
            }
            // Going through the property setter also resets ImportedUnits to null.
            ImportedCADModel = null;
            LastImportedCADModelItemModel = null;
        }

        _disposed = true;
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public ImportConfigurationModel(
        ImportConfigurationsModel importConfigurationsModel,
        DocumentType documentType,
        string[] configurations,
        string configurationDisplayName,
        int configurationIndex = 0)
    {
        ImportConfigurationsModel = importConfigurationsModel;
        ConfigurationDisplayName = configurationDisplayName;
        Configurations = configurations;
        _documentType = documentType;
        _configurationIndex = configurationIndex;
        // A new configuration starts with ImportAction.None until an import routine or the user
        // picks an action.
        ImportAction = ImportAction.None;
    }

    public ImportConfigurationModel(
        ImportConfigurationsModel importConfigurationsModel,
        DocumentType documentType,
        string[] configurations,
        string configurationDisplayName,
        int configurationIndex,
        HPS.Model hpsModel)
        : this(importConfigurationsModel, documentType, configurations, configurationDisplayName, configurationIndex)
    {
        HPSModel = hpsModel;
    }

    public ImportConfigurationModel(
        ImportConfigurationsModel importConfigurationsModel,
        DocumentType documentType,
        string[] configurations,
        string configurationDisplayName,
        int configurationIndex,
        XElement documentElement)
        : this(importConfigurationsModel, documentType, configurations, configurationDisplayName, configurationIndex)
    {
        DocumentElement = documentElement;

        // The element must not be null, or this call throws. A missing or unparsable
        // IsShatteredAssembly attribute leaves IsShattered false, and bool.TryParse accepts "True"
        // or "false" in any case.
        XAttribute attribute = DocumentElement.Attribute("IsShatteredAssembly");
        if (attribute != null && bool.TryParse(attribute.Value, out bool result))
        {
            _isShattered = result;
        }
    }

    /// <summary>
    /// A finalizer call only marks the object as disposed and does not delete the HPS model.
    /// </summary>
    ~ImportConfigurationModel()
    {
        Dispose(disposing: false);
    }
}
