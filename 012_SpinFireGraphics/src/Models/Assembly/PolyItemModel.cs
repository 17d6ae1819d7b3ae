/*
 * Base for polygonal assembly items; it rewrites segment styles when an item is created and again
 * when its component reloads. FixStyles flushes every segment style on sibling label segments
 * whose names start with lines_points_text. It re-pushes each conditional style of its own segment
 * that carries a material mapping, locking the material line colour when that mapping sets one.
 * Finally it pushes the no-vertex-colour style under the rendering condition.
 */
using HPS;
using SpinFire.Graphics.Managers;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract class PolyItemModel : AssemblyItemModel
    {
        
        private void FixStyles()
        {
            SegmentKey[] labelSegments = null;
            // Label segments are looked up under the parent's segment; with no parent or no
            // segment the label step is skipped.
            Parent?.SegmentKey?.ShowSubsegments(out labelSegments);

            if(labelSegments != null)
            {
                foreach (var segment in labelSegments)
                {
                    if (segment.Name().StartsWith("lines_points_text"))
                    {
                        var styleControl = segment.GetStyleControl();
                        styleControl.ShowAllSegment(out var labelStyles, out var labelConditionalExpressions);
                        foreach (var labelStyle in labelStyles)
                            styleControl.Flush(labelStyle);
                    }
                }

            }

            var giomStyleControl = SegmentKey.GetStyleControl();

            giomStyleControl.ShowAllSegment(out var styles, out var conditionalExpressions);
            for (var i = 0; i < styles.Length; i++)
            {
                // Unconditional styles and styles without a material mapping are left as they are.
                if (conditionalExpressions[i] != null && conditionalExpressions[i].Type() != 0)
                {
                    if (styles[i].ShowMaterialMapping(out var materialMappingKit))
                    {
                        // The style is flushed and pushed back, which swaps its original condition
                        // for FaceLineLockCondition or for no condition at all.
                        giomStyleControl.Flush(styles[i]);
                        if (materialMappingKit.ShowLineColor(out var type, out var rgbaColor, out var floatNum))
                        {
                            styles[i].GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialLineColor);
                            giomStyleControl.PushSegment(styles[i], SegmentStyleManager.FaceLineLockCondition);
                        }
                        else
                        {
                            giomStyleControl.PushSegment(styles[i]);
                        }
                    }
                }
            }
            // Pushed after the loop, so it follows any styles that were re-pushed above.
            giomStyleControl.PushSegment(Graphics3DModel.StyleManager.NoVertexColorStyle, SegmentStyleManager.RenderingCondition);
        }

        protected override void OnComponentReloaded()
        {
            FixStyles();
            base.OnComponentReloaded();
        }

        protected PolyItemModel(CADModelItemModel cadModelItemModel, PolyItemModel polyItemModel, AssemblyBranchItemModel parent) :
            base(cadModelItemModel, polyItemModel, parent)
        {
            
        }

        /// <summary>
        /// Only this creating constructor runs FixStyles; the copy constructor leaves the copied
        /// styles untouched.
        /// </summary>
        protected PolyItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string id, string name, Component component, AssemblyBranchItemModel parent) :
            base(type, graphics3DModel, cadModelItemModel, name, component, parent, id)
        {
            FixStyles();
        }

    }
}
