/*
 * An IconModel fixed to the triad texture at 16 by 16.
 */
using SpinFire.Graphics.Managers;
using TextureDefinition = SpinFire.Graphics.Managers.StyleManager.TextureDefinition;
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class TriadIconModel : IconModel
    {
        public TriadIconModel() : base(TextureDefinition.Triad.ToName(), 16, 16)
        {
            
        }
    }
}
