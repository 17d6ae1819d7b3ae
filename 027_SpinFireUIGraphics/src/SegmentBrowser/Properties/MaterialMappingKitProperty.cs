/*
 * Turns a material mapping kit into property rows grouped into one category per mapping. Color
 * mappings are ambient up and down, cut edge, light, line, marker, text, window and window
 * contrast; material mappings are face, front and back face, cut face, edge and vertex. The
 * constructor asks the kit for each mapping in turn. For each mapping that is set, it records the
 * material type, adds a Type row, then adds at most one detail row chosen by that type. RGBAColor
 * adds an "Rgba Color" row, Kit adds a nested MaterialKitProperty, and MaterialIndex adds a float
 * "Value" row. DynamicProperty_GetValue resolves each row by category and then name, so the
 * category strings must match exactly.
 */
using System;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class MaterialMappingKitProperty : DynamicProperty
    {
        /// <summary>
        /// Each mapping owns three fields: its type, a color or nested kit, and a float. Only the
        /// field picked by the type is filled. The others keep their defaults, and no row points to
        /// them.
        /// </summary>
        HPS.Material.Type ambient_up_type;
        RGBAColorProperty ambient_up_color;
        float ambient_up_value;
        HPS.Material.Type ambient_down_type;
        RGBAColorProperty ambient_down_color;
        float ambient_down_value;
        HPS.Material.Type back_face_type;
        MaterialKitProperty back_face_material;
        float back_face_value;
        HPS.Material.Type front_face_type;
        MaterialKitProperty front_face_material;
        float front_face_value;
        HPS.Material.Type cut_edge_type;
        RGBAColorProperty cut_edge_color;
        float cut_edge_value;
        HPS.Material.Type cut_face_type;
        MaterialKitProperty cut_face_material;
        float cut_face_value;
        HPS.Material.Type edge_type;
        MaterialKitProperty edge_material;
        float edge_value;
        HPS.Material.Type face_type;
        MaterialKitProperty face_material;
        float face_value;
        HPS.Material.Type light_type;
        RGBAColorProperty light_color;
        float light_value;
        HPS.Material.Type line_type;
        RGBAColorProperty line_color;
        float line_value;
        HPS.Material.Type marker_type;
        RGBAColorProperty marker_color;
        float marker_value;
        HPS.Material.Type text_type;
        RGBAColorProperty text_color;
        float text_value;
        HPS.Material.Type vertex_type;
        MaterialKitProperty vertex_material;
        float vertex_value;
        HPS.Material.Type window_type;
        RGBAColorProperty window_color;
        float window_value;
        HPS.Material.Type window_contrast_type;
        RGBAColorProperty window_contrast_color;
        float window_contrast_value;

        /// <summary>
        /// Each category has the same three row names, Type, Rgba Color or Kit, and Value, so the
        /// inner switch picks among that mapping's fields. A category or name that is not listed
        /// leaves e.Value unchanged.
        /// </summary>
        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "AmbientLightUpColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = ambient_up_type;
                            break;
                        case "Rgba Color":
                            e.Value = ambient_up_color;
                            break;
                        case "Value":
                            e.Value = ambient_up_value;
                            break;
                    }
                    break;
                case "AmbientLightDownColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = ambient_down_type;
                            break;
                        case "Rgba Color":
                            e.Value = ambient_down_color;
                            break;
                        case "Value":
                            e.Value = ambient_down_value;
                            break;
                    }
                    break;
                case "BackFaceMaterial":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = back_face_type;
                            break;
                        case "Kit":
                            e.Value = back_face_material;
                            break;
                        case "Value":
                            e.Value = back_face_value;
                            break;
                    }
                    break;
                case "FrontFaceMaterial":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = front_face_type;
                            break;
                        case "Kit":
                            e.Value = front_face_material;
                            break;
                        case "Value":
                            e.Value = front_face_value;
                            break;
                    }
                    break;
                case "CutEdgeColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = cut_edge_type;
                            break;
                        case "Rgba Color":
                            e.Value = cut_edge_color;
                            break;
                        case "Value":
                            e.Value = cut_edge_value;
                            break;
                    }
                    break;
                case "CutFaceMaterial":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = cut_face_type;
                            break;
                        case "Kit":
                            e.Value = cut_face_material;
                            break;
                        case "Value":
                            e.Value = cut_face_value;
                            break;
                    }
                    break;
                case "EdgeMaterial":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = edge_type;
                            break;
                        case "Kit":
                            e.Value = edge_material;
                            break;
                        case "Value":
                            e.Value = edge_value;
                            break;
                    }
                    break;
                case "FaceMaterial":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = face_type;
                            break;
                        case "Kit":
                            e.Value = face_material;
                            break;
                        case "Value":
                            e.Value = face_value;
                            break;
                    }
                    break;
                case "LightColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = light_type;
                            break;
                        case "Rgba Color":
                            e.Value = light_color;
                            break;
                        case "Value":
                            e.Value = light_value;
                            break;
                    }
                    break;
                case "LineColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = line_type;
                            break;
                        case "Rgba Color":
                            e.Value = line_color;
                            break;
                        case "Value":
                            e.Value = line_value;
                            break;
                    }
                    break;
                case "MarkerColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = marker_type;
                            break;
                        case "Rgba Color":
                            e.Value = marker_color;
                            break;
                        case "Value":
                            e.Value = marker_value;
                            break;
                    }
                    break;
                case "TextColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = text_type;
                            break;
                        case "Rgba Color":
                            e.Value = text_color;
                            break;
                        case "Value":
                            e.Value = text_value;
                            break;
                    }
                    break;
                case "VertexMaterial":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = vertex_type;
                            break;
                        case "Kit":
                            e.Value = vertex_material;
                            break;
                        case "Value":
                            e.Value = vertex_value;
                            break;
                    }
                    break;
                case "WindowColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = window_type;
                            break;
                        case "Rgba Color":
                            e.Value = window_color;
                            break;
                        case "Value":
                            e.Value = window_value;
                            break;
                    }
                    break;
                case "WindowContrastColor":
                    switch (e.Property.Name)
                    {
                        case "Type":
                            e.Value = window_contrast_type;
                            break;
                        case "Rgba Color":
                            e.Value = window_contrast_color;
                            break;
                        case "Value":
                            e.Value = window_contrast_value;
                            break;
                    }
                    break;
            }
        }

        public MaterialMappingKitProperty(HPS.MaterialMappingKit kit)
        {
            // The handler reads the fields only when a value is requested, so it sees whatever the
            // rest of this constructor stores.
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            // type, tcolor and value are reused across every Show call below. Each call overwrites
            // them, and each block copies what it needs into fields before the next call.
            HPS.Material.Type type;
            HPS.RGBAColor tcolor;
            float value;
            // Example: if the kit reports ambient up as RGBAColor, the category gets Type and Rgba
            // Color rows and ambient_up_value stays 0. For MaterialIndex, it gets Type and Value
            // rows and no color object is made.
            if (kit.ShowAmbientLightUpColor(out type, out tcolor, out value))
            {
                ambient_up_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "AmbientLightUpColor", false));
                // The two type checks are independent ifs, not else-if. A type that is neither
                // RGBAColor nor MaterialIndex leaves only the Type row in this category.
                if (type == HPS.Material.Type.RGBAColor)
                {
                    ambient_up_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "AmbientLightUpColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    ambient_up_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "AmbientLightUpColor", true));
                }
            }

            // Ambient down mirrors ambient up but fills the ambient_down_* fields under its own
            // category string.
            if (kit.ShowAmbientLightDownColor(out type, out tcolor, out value))
            {
                ambient_down_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "AmbientLightDownColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    ambient_down_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "AmbientLightDownColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    ambient_down_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "AmbientLightDownColor", true));
                }
            }

            // mkit is shared by every material mapping below, like type and value are shared by
            // all mappings. It is read only when the reported type is Kit.
            HPS.MaterialKit mkit;
            // When the kit reports a single face material, front and back face are not queried at
            // all. Their categories then never appear, even if the kit also holds separate front
            // and back values.
            if (kit.ShowFaceMaterial(out type, out mkit, out value))
            {
                face_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "FaceMaterial", false));
                // A Kit type builds a full MaterialKitProperty from the nested kit. The grid can
                // then open this row into the material's own diffuse, texture and channel rows.
                if (type == HPS.Material.Type.Kit)
                {
                    face_material = new MaterialKitProperty(mkit);
                    Properties.Add(new PropertySpec("Kit", typeof(MaterialKitProperty), "FaceMaterial", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    face_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "FaceMaterial", true));
                }
            }
            else
            {
                // Front and back face are asked for only when no combined face material was found.
                // Either one, both or neither may then appear.
                if (kit.ShowFrontFaceMaterial(out type, out mkit, out value))
                {
                    front_face_type = type;
                    Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "FrontFaceMaterial", false));
                    if (type == HPS.Material.Type.Kit)
                    {
                        front_face_material = new MaterialKitProperty(mkit);
                        Properties.Add(new PropertySpec("Kit", typeof(MaterialKitProperty), "FrontFaceMaterial", true));
                    }
                    if (type == HPS.Material.Type.MaterialIndex)
                    {
                        front_face_value = value;
                        Properties.Add(new PropertySpec("Value", typeof(float), "FrontFaceMaterial", true));
                    }
                }

                // Back face has its own if, separate from front face. The kit may report one
                // without the other, and each adds rows only for itself.
                if (kit.ShowBackFaceMaterial(out type, out mkit, out value))
                {
                    back_face_type = type;
                    Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "BackFaceMaterial", false));
                    if (type == HPS.Material.Type.Kit)
                    {
                        back_face_material = new MaterialKitProperty(mkit);
                        Properties.Add(new PropertySpec("Kit", typeof(MaterialKitProperty), "BackFaceMaterial", true));
                    }
                    if (type == HPS.Material.Type.MaterialIndex)
                    {
                        back_face_value = value;
                        Properties.Add(new PropertySpec("Value", typeof(float), "BackFaceMaterial", true));
                    }
                }
            }

            // Cut edge is a color mapping, so its detail row is either a color or a float index,
            // never a nested kit.
            if (kit.ShowCutEdgeColor(out type, out tcolor, out value))
            {
                cut_edge_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "CutEdgeColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    cut_edge_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "CutEdgeColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    cut_edge_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "CutEdgeColor", true));
                }
            }

            // Cut face is a material mapping, so a Kit type here builds another nested
            // MaterialKitProperty from the shared mkit.
            if (kit.ShowCutFaceMaterial(out type, out mkit, out value))
            {
                cut_face_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "CutFaceMaterial", false));
                if (type == HPS.Material.Type.Kit)
                {
                    cut_face_material = new MaterialKitProperty(mkit);
                    Properties.Add(new PropertySpec("Kit", typeof(MaterialKitProperty), "CutFaceMaterial", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    cut_face_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "CutFaceMaterial", true));
                }
            }

            // Edge material follows the material pattern: a Type row, then a Kit row or a Value
            // row depending on the type.
            if (kit.ShowEdgeMaterial(out type, out mkit, out value))
            {
                edge_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "EdgeMaterial", false));
                if (type == HPS.Material.Type.Kit)
                {
                    edge_material = new MaterialKitProperty(mkit);
                    Properties.Add(new PropertySpec("Kit", typeof(MaterialKitProperty), "EdgeMaterial", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    edge_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "EdgeMaterial", true));
                }
            }

            // Light color uses the color pattern. The RGBAColor received is wrapped in an
            // RGBAColorProperty so the grid can show its parts.
            if (kit.ShowLightColor(out type, out tcolor, out value))
            {
                light_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "LightColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    light_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "LightColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    light_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "LightColor", true));
                }
            }

            // Line color stores its results in the line_* fields under the LineColor category,
            // matching the getter's LineColor case.
            if (kit.ShowLineColor(out type, out tcolor, out value))
            {
                line_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "LineColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    line_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "LineColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    line_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "LineColor", true));
                }
            }

            // Marker color follows the same color pattern. The value field is filled only when the
            // type is MaterialIndex.
            if (kit.ShowMarkerColor(out type, out tcolor, out value))
            {
                marker_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "MarkerColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    marker_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "MarkerColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    marker_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "MarkerColor", true));
                }
            }

            // Text color follows the same color pattern; the TextColor category string ties these
            // rows to the getter.
            if (kit.ShowTextColor(out type, out tcolor, out value))
            {
                text_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "TextColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    text_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "TextColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    text_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "TextColor", true));
                }
            }

            // Vertex material is the last material mapping, and a Kit type here also builds a
            // nested MaterialKitProperty.
            if (kit.ShowVertexMaterial(out type, out mkit, out value))
            {
                vertex_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "VertexMaterial", false));
                if (type == HPS.Material.Type.Kit)
                {
                    vertex_material = new MaterialKitProperty(mkit);
                    Properties.Add(new PropertySpec("Kit", typeof(MaterialKitProperty), "VertexMaterial", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    vertex_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "VertexMaterial", true));
                }
            }

            // Window color uses the color pattern. Like every mapping here, it is skipped entirely
            // when the Show call returns false.
            if (kit.ShowWindowColor(out type, out tcolor, out value))
            {
                window_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "WindowColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    window_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "WindowColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    window_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "WindowColor", true));
                }
            }

            // Window contrast is the last mapping queried. Its category string,
            // WindowContrastColor, must match the getter's final case for the rows to return
            // values.
            if (kit.ShowWindowContrastColor(out type, out tcolor, out value))
            {
                window_contrast_type = type;
                Properties.Add(new PropertySpec("Type", typeof(HPS.Material.Type), "WindowContrastColor", false));
                if (type == HPS.Material.Type.RGBAColor)
                {
                    window_contrast_color = new RGBAColorProperty(tcolor);
                    Properties.Add(new PropertySpec("Rgba Color", typeof(RGBAColorProperty), "WindowContrastColor", true));
                }
                if (type == HPS.Material.Type.MaterialIndex)
                {
                    window_contrast_value = value;
                    Properties.Add(new PropertySpec("Value", typeof(float), "WindowContrastColor", true));
                }
            }
        }
    }
}
