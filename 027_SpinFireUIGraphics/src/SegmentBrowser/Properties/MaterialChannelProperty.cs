/*
 * Describes a single material channel as a color, a texture name, or both, depending on the
 * channel's material type. The constructor stores both values whatever the type, then adds only
 * the rows that type calls for. The getter maps row names to those two fields.
 */
using System;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class MaterialChannelProperty : DynamicProperty
    {
        RGBAColorProperty color;
        string texture;

        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            // Rows here have no category, so the lookup uses the name only. The two color names
            // share one field, and so do the two texture names.
            switch (e.Property.Name)
            {
                case "Color":
                case "Modulation Color":
                    e.Value = color;
                    break;
                case "Texture":
                case "CubeMap":
                    e.Value = texture;
                    break;
            }
        }
        
        public MaterialChannelProperty(HPS.Material.Type type, HPS.RGBAColor color, string texture)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            this.color = new RGBAColorProperty(color);
            this.texture = texture;

            // A plain color channel gets only the Color row and returns early, so no texture row
            // is added.
            if (type == HPS.Material.Type.RGBAColor)
            {
                Properties.Add(new PropertySpec("Color", typeof(RGBAColorProperty), null, true));
                return;
            }

            if (type == HPS.Material.Type.ModulatedTexture || type == HPS.Material.Type.ModulatedCubeMap)
                Properties.Add(new PropertySpec("Modulation Color", typeof(RGBAColorProperty), null, true));

            string texture_property = "Texture";
            // Example: ModulatedCubeMap gets a "Modulation Color" row and a "CubeMap" row. Every
            // other type that reaches this point gets a row named "Texture".
            if (type == HPS.Material.Type.ModulatedCubeMap || type == HPS.Material.Type.CubeMapName)
                texture_property = "CubeMap";
            Properties.Add(new PropertySpec(texture_property, typeof(string), null, false));
        }
    }
}
