/*
 * Backs a single file shown as a leaf in the library's navigation tree. It holds the file's path
 * and optional operation id, fixed when the item is built, and reads its extension and icon from
 * the shell. Size, modified time and type are set from outside through plain properties.
 * UpdateTranslations is the only member here that raises a change notification.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Library.Interfaces;
using SpinFire.Library.Models;
using SpinFire.Library.Utilities;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels;

public class FileItemViewModel : NavTreeItemViewModel, IFileDraggable
{
    private readonly string key;
    private long? fileSize;
    private DateTime? modified;
    private string fileType;
    private readonly int? operationId;
    /// <summary>
    /// Loads the file's own 16×16 shell icon on every read. Freezing makes the bitmap immutable, so
    /// WPF can use it from any thread.
    /// </summary>
    protected override BitmapSource CustomIcon
    {
        get
        {
            var icon = GetIconFromFile.GetIconDll(Path, 16, 16);
            icon?.Freeze();
            return icon;
        }
    }

    public Type DataType => typeof(INavTreeItemModel);

    public string Key => key;

    /// <summary>
    /// Derived from Name, not Path, so it follows the displayed name.
    /// </summary>
    public string Extension => ZlpPathHelper.GetExtension(Name);

    /// <summary>
    /// FileSize, Modified and FileType raise no change notification, so values set after binding
    /// show only when something re-reads them.
    /// </summary>
    public long? FileSize
    {
        get
        {
            return fileSize;
        }
        set
        {
            fileSize = value;
        }
    }

    public DateTime? Modified
    {
        get
        {
            return modified;
        }
        set
        {
            modified = value;
        }
    }

    public string FileType
    {
        get
        {
            return fileType;
        }
        set
        {
            fileType = value;
        }
    }

    public int? OperationId => operationId;

    /// <summary>
    /// Left empty so a file never gets children in the tree.
    /// </summary>
    protected override void ReadChildren()
    {
    }

    /// <summary>
    /// Re-raises Modified so bindings format the date again, for example after the display language
    /// changes.
    /// </summary>
    public void UpdateTranslations()
    {
        this.NotifyOfPropertyChange(() => Modified);
    }

    public FileItemViewModel(string path, IEventAggregator events, int? operationId = null) : base(events, ConnectionType.Folder)
    {
        this.operationId = operationId;
        Path = path;
    }
}
