/*
 * Asks for a new user view. The name and startup flag are fixed at construction, while
 * ViewItemModel is settable and stays null until a receiver assigns it.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.Messages;

public class NewUserViewRequestMessage
{
  public struct NewUserViewData
  {
    public string Name;
    public bool MakeThisTheStartupView;

    public NewUserViewData(string name, bool makeThisTheStartupView)
    {
      Name = name;
      MakeThisTheStartupView = makeThisTheStartupView;
    }
  }

  public ViewItemModel ViewItemModel { get; set; }

  public NewUserViewData UserViewData { get; }

  public NewUserViewRequestMessage(NewUserViewData newUserViewData)
  {
    UserViewData = newUserViewData;
  }
}
