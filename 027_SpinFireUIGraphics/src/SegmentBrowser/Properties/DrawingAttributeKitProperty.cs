
/*
 * Exposes the attributes that an HPS.DrawingAttributeKit has set as a list of named property
 * entries for the segment browser. The constructor queries each attribute through the kit's Show
 * methods. For each attribute that is set, it copies the value into a private field and registers
 * a PropertySpec; unset attributes get no entry. The PropertySpec entries carry no values
 * themselves. OnGetValue, subscribed to GetValue, answers each later request by matching the
 * entry's category and, where a category holds several entries, its name, then returning the
 * stored field.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class DrawingAttributeKitProperty : DynamicProperty
    {
        /// <summary>
        /// Polygon handedness, answered under category PolygonHandedness; handedness1 below holds
        /// the world handedness, answered under WorldHandedness.
        /// </summary>
        private HPS.Drawing.Handedness handedness;
        private HPS.Drawing.Handedness handedness1;
        private float near;
        private float far;
        /// <summary>
        /// state/buckets, state1/buckets1 and state2/buckets2 hold the face, general and vertex
        /// displacement pairs in that order; a buckets field is only filled when its state is true.
        /// </summary>
        private bool state;
        private int buckets;
        private bool state1;
        private int buckets1;
        private bool state2;
        private int buckets2;
        private HPS.Drawing.Overlay overlay;
        private int batchSize;
        /// <summary>
        /// Number of clip loops only; the loop points themselves are not kept.
        /// </summary>
        private int loops;
        private HPS.Drawing.ClipSpace space;
        private HPS.Drawing.ClipOperation clipOperation;

        /// <summary>
        /// Resolves a requested entry to its stored value. The outer switch keys on Category, the
        /// third string given to each PropertySpec; categories with more than one entry then key on
        /// Name, the first string. A request that matches no case leaves e.Value as it was.
        /// </summary>
        private void OnGetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                // Both handedness entries share the name Handedness, so only the category tells
                // them apart.
                case "PolygonHandedness":
                    {
                        e.Value = handedness;
                        break;
                    }
                case "WorldHandedness":
                    {
                        e.Value = handedness1;
                        break;
                    }
                case "DepthRange":
                    {
                        switch (e.Property.Name)
                        {
                            case "Near":
                                {
                                    e.Value = near;
                                    break;
                                }
                            case "Far":
                                {
                                    e.Value = far;
                                    break;
                                }
                        }
                        break;
                    }
                case "FaceDisplacement":
                    {
                        // The three displacement categories reuse the names State and Buckets; the
                        // outer category decides which field pair answers.
                        switch (e.Property.Name)
                        {
                            case "State":
                                {
                                    e.Value = state;
                                    break;
                                }
                            case "Buckets":
                                {
                                    e.Value = buckets;
                                    break;
                                }
                        }
                        break;
                    }
                case "GeneralDisplacement":
                    {
                        switch (e.Property.Name)
                        {
                            case "State":
                                {
                                    e.Value = state1;
                                    break;
                                }
                            case "Buckets":
                                {
                                    e.Value = buckets1;
                                    break;
                                }
                        }
                        break;
                    }
                case "VertexDisplacement":
                    {
                        switch (e.Property.Name)
                        {
                            case "State":
                                {
                                    e.Value = state2;
                                    break;
                                }
                            case "Buckets":
                                {
                                    e.Value = buckets2;
                                    break;
                                }
                        }
                        break;
                    }
                case "Overlay":
                    {
                        e.Value = overlay;
                        break;
                    }
                // Matched on category only, so the entry's display name Defer Batch never has to
                // equal a case label.
                case "Deferral":
                    {
                        e.Value = batchSize;
                        break;
                    }
                case "ClipRegion":
                    {
                        switch (e.Property.Name)
                        {
                            // These names must match the ones registered for ClipRegion exactly,
                            // or that entry gets no value.
                            case "Loops":
                                {
                                    e.Value = loops;
                                    break;
                                }
                            case "Space":
                                {
                                    e.Value = space;
                                    break;
                                }
                            case "Operation":
                                {
                                    e.Value = clipOperation;
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        public DrawingAttributeKitProperty(HPS.DrawingAttributeKit kit)
        {
            // The PropertySpec entries added below carry a name, type and category but no value;
            // requests for their values are routed to OnGetValue through this handler.
            GetValue += new PropertySpec.PropertySpecEventHandler(OnGetValue);
            if (kit.ShowPolygonHandedness(out HPS.Drawing.Handedness h0))
            {
                handedness = h0;
                Properties.Add(new PropertySpec("Handedness", typeof(HPS.Drawing.Handedness), "PolygonHandedness", false));
            }
            if (kit.ShowWorldHandedness(out HPS.Drawing.Handedness h1))
            {
                handedness1 = h1;
                Properties.Add(new PropertySpec("Handedness", typeof(HPS.Drawing.Handedness), "WorldHandedness", false));
            }
            // The out variables shadow the fields of the same name, so the assignments need the
            // this prefix.
            if (kit.ShowDepthRange(out float near, out float far))
            {
                this.near = near;
                Properties.Add(new PropertySpec("Near", typeof(float), "DepthRange", false));
                this.far = far;
                Properties.Add(new PropertySpec("Far", typeof(float), "DepthRange", false));
            }
            if (kit.ShowFaceDisplacement(out bool s0, out int b0))
            {
                state = s0;
                Properties.Add(new PropertySpec("State", typeof(bool), "FaceDisplacement", false));
                // A Buckets entry exists only while displacement is on. With state false, only
                // State is listed and buckets keeps its default of 0.
                if (s0)
                {
                    buckets = b0;
                    Properties.Add(new PropertySpec("Buckets", typeof(int), "FaceDisplacement", true));
                }
            }
            if (kit.ShowGeneralDisplacement(out bool s1, out int b1))
            {
                state1 = s1;
                Properties.Add(new PropertySpec("State", typeof(bool), "GeneralDisplacement", false));
                if (s1)
                {
                    buckets1 = b1;
                    Properties.Add(new PropertySpec("Buckets", typeof(int), "GeneralDisplacement", true));
                }
            }
            if (kit.ShowVertexDisplacement(out bool s2, out int b2))
            {
                state2 = s2;
                Properties.Add(new PropertySpec("State", typeof(bool), "VertexDisplacement", false));
                if (s2)
                {
                    buckets2 = b2;
                    Properties.Add(new PropertySpec("Buckets", typeof(int), "VertexDisplacement", true));
                }
            }
            if (kit.ShowOverlay(out HPS.Drawing.Overlay o))
            {
                overlay = o;
                Properties.Add(new PropertySpec("Overlay", typeof(HPS.Drawing.Overlay), "Overlay", false));
            }
            // The deferral value is stored as batchSize but listed under the display name Defer
            // Batch.
            if (kit.ShowDeferral(out int d))
            {
                batchSize = d;
                Properties.Add(new PropertySpec("Defer Batch", typeof(int), "Deferral", false));
            }
            // Only loops.Length is kept. For example, a region of three point loops is shown as
            // Loops = 3 and the points are dropped; an empty loop array shows 0.
            if (kit.ShowClipRegion(out HPS.Point[][] loops, out HPS.Drawing.ClipSpace space, out HPS.Drawing.ClipOperation operation))
            {
                this.loops = loops.Length;
                Properties.Add(new PropertySpec("Loops", typeof(int), "ClipRegion", true));
                this.space = space;
                Properties.Add(new PropertySpec("Space", typeof(HPS.Drawing.ClipSpace), "ClipRegion", false));
                clipOperation = operation;
                Properties.Add(new PropertySpec("Operation", typeof(HPS.Drawing.ClipOperation), "ClipRegion", false));
            }
        }
    }
}
