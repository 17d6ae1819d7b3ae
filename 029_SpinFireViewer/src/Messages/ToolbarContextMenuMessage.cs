/*
 * Carries an untyped data context, which receivers must cast to the type they expect.
 */
namespace SpinFire.Viewer.Messages;

public class ToolbarContextMenuMessage
{
  public object DataContext { get; }

  public ToolbarContextMenuMessage(object dataContext)
  {
    DataContext = dataContext;
  }
}
