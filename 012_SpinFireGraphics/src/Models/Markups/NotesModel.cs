/*
 * Markup group of type Notes, whose display name is read from the localized Notes resource on each
 * access.
 */
using System.Windows;

namespace SpinFire.Graphics.Models.Markups
{
    public class NotesModel : MarkupGroupModel
    {
        public override string Name => Application.Current.TryFindResource("Notes").ToString();

        public NotesModel(GraphicsModel graphicsModel) : base(GroupType.Notes, graphicsModel)
        {
        }
    }
}
