/*
 * Builds property rows for a material kit: diffuse color, legacy shader, diffuse textures, the
 * environment, specular, transmission, mirror and emission channels, bump and gloss. The
 * constructor queries each setting and stores what it finds. Channel settings are wrapped in
 * MaterialChannelProperty objects, which decide their own sub-rows. MaterialMappingKitProperty
 * builds instances of this class for nested material kits. The getter has no categories and maps
 * row names to fields.
 */
using System;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class MaterialKitProperty : DynamicProperty
    {
        RGBAColorProperty diffuse_color;
        string shader;
        MaterialChannelProperty[] diffuse_texture;
        MaterialChannelProperty environment;
        MaterialChannelProperty specular;
        MaterialChannelProperty transmission;
        MaterialChannelProperty mirror;
        MaterialChannelProperty emission;
        string bump;
        float gloss;

        /// <summary>
        /// Lookup is by name alone, because no row in this class is given a category.
        /// </summary>
        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Name)
            {
                case "Diffuse Color":
                    e.Value = diffuse_color;
                    break;
                case "Shader":
                    e.Value = shader;
                    break;
                case "Diffuse Texture":
                    e.Value = diffuse_texture;
                    break;
                case "Environment":
                    e.Value = environment;
                    break;
                case "Specular":
                    e.Value = specular;
                    break;
                case "Transmission":
                    e.Value = transmission;
                    break;
                case "Mirror":
                    e.Value = mirror;
                    break;
                case "Emission":
                    e.Value = emission;
                    break;
                case "Bump":
                    e.Value = bump;
                    break;
                case "Gloss":
                    e.Value = gloss;
                    break;
            }
        }

        public MaterialKitProperty(HPS.MaterialKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            // Alpha starts at -1 and keeps that value when ShowDiffuseAlpha is never called, so
            // the row can show that no alpha was read.
            float alpha = -1.0f;
            HPS.RGBColor color;
            // If ShowDiffuseColor succeeds, the || skips ShowDiffuseAlpha, so the alpha is fetched
            // in a second call when the color is not RGBColor.Invalid(). If the color call fails,
            // the alpha call in the condition decides whether the row appears at all.
            if (kit.ShowDiffuseColor(out color) || kit.ShowDiffuseAlpha(out alpha))
            {
                if (color != HPS.RGBColor.Invalid())
                    kit.ShowDiffuseAlpha(out alpha);
                diffuse_color = new RGBAColorProperty(new HPS.RGBAColor(color.red, color.green, color.blue, alpha));
                Properties.Add(new PropertySpec("Diffuse Color", typeof(RGBAColorProperty), null, true));
            }

            string shader_name;
            if (kit.ShowLegacyShader(out shader_name))
            {
                shader = shader_name;
                Properties.Add(new PropertySpec("Shader", typeof(string), null, false));
            }

            HPS.Material.Type[] type;
            HPS.RGBAColor[] tcolor;
            string[] texture;
            // The three arrays are read in parallel, one channel per index. The length comes from
            // the type array, so the color and texture arrays must be at least as long.
            if (kit.ShowDiffuseTexture(out type, out tcolor, out texture))
            {
                diffuse_texture = new MaterialChannelProperty[type.Length];
                for (int i = 0; i < type.Length; i++)
                    diffuse_texture[i] = new MaterialChannelProperty(type[i], tcolor[i], texture[i]);
                Properties.Add(new PropertySpec("Diffuse Texture", typeof(MaterialChannelProperty[]), null, true));
            }

            HPS.Material.Type environment_type;
            HPS.RGBAColor environment_tcolor;
            string environment_texture;
            // Environment, specular, transmission, mirror and emission follow the same pattern:
            // one MaterialChannelProperty and one row, present only when the kit reports that
            // channel.
            if (kit.ShowEnvironment(out environment_type, out environment_tcolor, out environment_texture))
            {
                environment = new MaterialChannelProperty(environment_type, environment_tcolor, environment_texture);
                Properties.Add(new PropertySpec("Environment", typeof(MaterialChannelProperty), null, true));
            }

            HPS.Material.Type specular_type;
            HPS.RGBAColor specular_tcolor;
            string specular_texture;
            if (kit.ShowSpecular(out specular_type, out specular_tcolor, out specular_texture))
            {
                specular = new MaterialChannelProperty(specular_type, specular_tcolor, specular_texture);
                Properties.Add(new PropertySpec("Specular", typeof(MaterialChannelProperty), null, true));
            }

            HPS.Material.Type transmission_type;
            HPS.RGBAColor transmission_tcolor;
            string transmission_texture;
            if (kit.ShowTransmission(out transmission_type, out transmission_tcolor, out transmission_texture))
            {
                transmission = new MaterialChannelProperty(transmission_type, transmission_tcolor, transmission_texture);
                Properties.Add(new PropertySpec("Transmission", typeof(MaterialChannelProperty), null, true));
            }

            HPS.Material.Type mirror_type;
            HPS.RGBAColor mirror_tcolor;
            string mirror_texture;
            if (kit.ShowMirror(out mirror_type, out mirror_tcolor, out mirror_texture))
            {
                mirror = new MaterialChannelProperty(mirror_type, mirror_tcolor, mirror_texture);
                Properties.Add(new PropertySpec("Mirror", typeof(MaterialChannelProperty), null, true));
            }

            HPS.Material.Type emission_type;
            HPS.RGBAColor emission_tcolor;
            string emission_texture;
            if (kit.ShowEmission(out emission_type, out emission_tcolor, out emission_texture))
            {
                emission = new MaterialChannelProperty(emission_type, emission_tcolor, emission_texture);
                Properties.Add(new PropertySpec("Emission", typeof(MaterialChannelProperty), null, true));
            }

            string bump;
            if (kit.ShowBump(out bump))
            {
                this.bump = bump;
                Properties.Add(new PropertySpec("Bump", typeof(string), null, false));
            }

            // ShowGloss writes straight into the gloss field through its out argument, so there is
            // no local copy as in the other blocks.
            if (kit.ShowGloss(out gloss))
            {
                Properties.Add(new PropertySpec("Gloss", typeof(float), null, false));
            }
        }
    }
}
