using System.Windows;
using System.Windows.Documents;

namespace SpinFire.Controls.DragDropFramework
{
  /// <summary>
  /// Defines logic how to retrieve data from giving provider of data for drag operation
  /// </summary>
  public interface IDataProvider
  {
    /// <summary>
    /// Defines if need add DragAdorner of default/custom
    /// </summary>
    /// <remarks>
    /// DefaultAdorner is being used if true and CustomAdorner != null
    /// </remarks>
    bool AddAdorner { get; }

    /// <summary>
    ///  Defines need drag source capture mouse events or not
    /// </summary>
    bool NeedsCaptureMouse { get; }

    /// <summary>
    /// Defines drag effect. Used if data provider is drag source
    /// </summary>
    DragDropEffects AllowedEffects { get; }

    /// <summary>
    /// Defines what events should be hooked and handled by this drag source
    /// </summary>
    DataProviderActions DataProviderActions { get; }

    /// <summary>
    /// Default drag adorner. Create image automaticly on WPF element with 50% transparency value by default
    /// </summary>
    /// <remarks>
    /// Used when AddAdorner == true, and CustomAdorner == null
    /// </remarks>
    DefaultAdorner DragAdorner { get; set; }

    /// <summary>
    /// Custom drag adorner
    /// </summary>
    /// <remarks>
    /// Used when AddAdorner == true
    /// </remarks>
    Adorner CustomAdorner { get; set; }

    /// <summary>
    /// Contains Mouse Position when dragging started
    /// </summary>
    Point StartPosition { get; set; }

    /// <summary>
    /// Container of dragging data
    /// </summary>
    object SourceContainer { get; set; }

    /// <summary>
    /// Dragging data
    /// </summary>
    object SourceObject { get; set; }

    /// <summary>
    /// Defines the OriginalSource of MouseButtonDown event that fires MouseMove when drag
    /// detection beings. 
    /// HACK: It is mentioned as object and not IInputElement, because in a number of cases 
    /// we use this to reference a MenuItem - which is a Visual but not an IInputElement.
    /// </summary>
    object OriginalSourceObject { get; set; }

    /// <summary>
    /// Gets type of serialized source object
    /// </summary>
    string SourceDataFormat { get; }

    /// <summary>
    /// Container validator
    /// </summary>
    void Init();

    /// <summary>
    /// Defines of data representing in SourceContainer and SourceObject fields is acceptable
    /// </summary>
    bool IsSupportedContainerAndObject(bool initializeValues, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject);

    /// <summary>
    /// Restricts movement of adorner
    /// </summary>
    void DragSourceQueryContinueDrag(object sender, QueryContinueDragEventArgs e);
    /// <summary>
    /// The handler hooked up to GiveFeedback of the drag source when
    /// DataProviderActions.GiveFeedback is set. Its signature matches the WPF GiveFeedback handler,
    /// so it can be attached directly. WPF raises this repeatedly on the source during the drag. A
    /// handler that shows its own cursor must set UseDefaultCursors to false and Handled to true.
    /// Otherwise WPF goes back to the default drag cursors.
    /// </summary>
    void DragSourceGiveFeedback(object sender, GiveFeedbackEventArgs e);

    /// <summary>
    /// Clears Drag Source
    /// </summary>
    void DoDragDropDone(DragDropEffects resultEffects);

    /// <summary>
    /// Removes all data from itself
    /// </summary>
    void Unparent();
  }
}
