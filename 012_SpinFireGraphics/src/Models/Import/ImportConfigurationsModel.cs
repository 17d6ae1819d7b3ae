/*
 * Holds the set of configurations found in one imported file, plus values shared across them.
 * These include the root XML document and legacy flag, target 2D/3D models, real file name and
 * path, a modelling matrix, an imported image, a target subassembly and maps of locked file
 * streams. One constructor starts with an empty configuration list, and the others add either the
 * XML root and legacy flag or an image. Disposing disposes every configuration in the list, which
 * deletes their HPS models. It also disposes the imported image, so both belong to this object
 * once handed over.
 */
using SpinFire.Graphics.Models.Assembly;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using System.IO;

namespace SpinFire.Graphics.Models.Import;

public class ImportConfigurationsModel : IDisposable
{
    private bool _disposed;

    /// <summary>
    /// Created empty by the parameterless constructor, which the other constructors call first, so
    /// it is not null before disposal.
    /// </summary>
    private List<ImportConfigurationModel> _configurations;

    public List<ImportConfigurationModel> Configurations
    {
        get => _configurations;
        private set => _configurations = value;
    }

    private XDocument _rootDocument;

    public XDocument RootDocument
    {
        get => _rootDocument;
        private set => _rootDocument = value;
    }

    private readonly bool _isLegacyFormat;

    public bool IsLegacyFormat => _isLegacyFormat;

    private bool _isOnlyDrawing;

    public bool IsOnlyDrawing
    {
        get => _isOnlyDrawing;
        set => _isOnlyDrawing = value;
    }

    private Graphics3DModel _graphics3DModelForImport;

    public Graphics3DModel Graphics3DModelForImport
    {
        get => _graphics3DModelForImport;
        set => _graphics3DModelForImport = value;
    }

    private Graphics2DModel _graphics2DModelForImport;

    public Graphics2DModel Graphics2DModelForImport
    {
        get => _graphics2DModelForImport;
        set => _graphics2DModelForImport = value;
    }

    private string _realFileName;

    public string RealFileName
    {
        get => _realFileName;
        set => _realFileName = value;
    }

    private float[] _modellingMatrix;

    public float[] ModellingMatrix
    {
        get => _modellingMatrix;
        set => _modellingMatrix = value;
    }

    private Image _importedImage;

    public Image ImportedImage
    {
        get => _importedImage;
        set => _importedImage = value;
    }

    private AssemblyBranchItemModel _subassemblyTargetModel;

    public AssemblyBranchItemModel SubassemblyTargetModel
    {
        get => _subassemblyTargetModel;
        set => _subassemblyTargetModel = value;
    }

    private Dictionary<string, FileStream> _lockedFiles;

    public Dictionary<string, FileStream> LockedFiles
    {
        get => _lockedFiles;
        set => _lockedFiles = value;
    }

    private string _realFilePath;

    public string RealFilePath
    {
        get => _realFilePath;
        set => _realFilePath = value;
    }

    private Dictionary<string, FileStream> _tempLockedFiles;

    public Dictionary<string, FileStream> TempLockedFiles
    {
        get => _tempLockedFiles;
        set => _tempLockedFiles = value;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            // Each configuration's Dispose deletes its own HPS model, so graphics built on those
            // models must be finished before this runs.
            foreach (ImportConfigurationModel configurationModel in Configurations)
            {
                configurationModel.Dispose();
            }
            Configurations = null;
            RootDocument = null;
            Graphics3DModelForImport = null;
            ModellingMatrix = null;
            // The image passed to the Image constructor is disposed here, so callers must not keep
            // using it afterwards.
            if (ImportedImage != null)
            {
                ImportedImage.Dispose();
                ImportedImage = null;
            }
        }

        // The flag is set on both paths, so a second Dispose, or the finalizer after one, does
        // nothing.
        _disposed = true;
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public ImportConfigurationsModel()
    {
        Configurations = new List<ImportConfigurationModel>();
    }

    public ImportConfigurationsModel(XDocument rootDocument,
                                     bool isLegacyFormat) : this()
    {
        RootDocument = rootDocument;
        _isLegacyFormat = isLegacyFormat;
    }

    public ImportConfigurationsModel(Image importedImage) : this()
    {
        ImportedImage = importedImage;
    }

    /// <summary>
    /// SuppressFinalize in Dispose stops this from running after an explicit disposal. Otherwise it
    /// only sets the flag.
    /// </summary>
    ~ImportConfigurationsModel()
    {
        Dispose(disposing: false);
    }
}
