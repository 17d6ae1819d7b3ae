/*
 * Maps user units onto the P1-P2 span. _userScale is the P1-P2 span divided by the user range on
 * each axis, and _userScaleOffset holds the shift. The type selects anisotropic per-axis scaling,
 * isotropic scaling that uses the smaller factor on both axes, or a point factor that takes the
 * second and fourth values directly. SC is called after every path through the method.
 */
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Scale (user units mapping).</summary>
internal static class ViewScaler
{
    public const string ScaleCode = "SC";

    private const float Percent = 100.0f;
    private const float HundredthOfMm = 50.0f;

    /// <summary>Execute SC.</summary>
    public static void ApplyScale(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float x1) ||
            !reader.ReadDecimal(out float x2) ||
            !reader.ReadDecimal(out float y1) ||
            !reader.ReadDecimal(out float y2))
        {
            // With fewer than four values, unit scale with no offset is restored.
            plotter._userScale = new Point2F(1, 1);
            plotter._userScaleOffset = new Point2F(0, 0);
            plotter.SC();
            return;
        }

        if (!reader.ReadInteger(out int type))
        {
            type = 0;
        }

        switch (type)
        {
            case 0: //Anisotropic
                // Example: P1 (0,0), P2 (1000,500) and ranges x 0 to 100, y 0 to 50 give scale
                // (10,10) and offset (0,0). Using x1 of 20 instead gives an X scale of 12.5 and an
                // X offset of -250.
                plotter._userScale = new Point2F(((plotter._p2.X - plotter._p1.X) / (x2 - x1)),
                    ((plotter._p2.Y - plotter._p1.Y) / (y2 - y1)));
                plotter._userScaleOffset = new Point2F(-x1 * plotter._userScale.X, -y1 * plotter._userScale.Y);
                break;
            case 1: //Isotropic
                float width = ((plotter._p2.X - plotter._p1.X) / (x2 - x1));
                float height = ((plotter._p2.Y - plotter._p1.Y) / (y2 - y1));

                //Size to mm now to percentage
                if (!reader.ReadDecimal(out float sizeX) ||
                    !reader.ReadDecimal(out float sizeY))
                {
                    // Without size values, both default to 50.
                    sizeX = HundredthOfMm;
                    sizeY = HundredthOfMm;
                }

                float pw = (plotter._p2.X - plotter._p1.X) - (x2 - x1);
                float ph = (plotter._p2.Y - plotter._p1.Y) - (y2 - y1);

                float offX = 0f;
                float offY = 0f;

                // The offsets put -P1.Y in X and P1.X in Y, with the span difference pw or ph,
                // scaled by size and mm, added to one of them.
                if (width < height)
                {
                    height = width;
                    float mm = 0.5f * width * ((plotter._p2.Y - plotter._p1.Y) / (plotter._p2.X - plotter._p1.X)) / 2.5f;
                    offX = (-pw * sizeX * mm / Percent) - plotter._p1.Y;
                    offY = plotter._p1.X;
                }
                else
                {
                    width = height;
                    float mm = 0.5f * height * ((plotter._p2.X - plotter._p1.X) / (plotter._p2.Y - plotter._p1.Y)) / 2.5f;
                    offX = -plotter._p1.Y;
                    offY = (ph * sizeY * mm / Percent) + plotter._p1.X;
                }

                plotter._userScale = new Point2F(width, height);
                plotter._userScaleOffset = new Point2F(offX, offY);
                break;
            case 2: //Point factor
                // Type 2 takes x2 and y2 as the scale itself, and x1 and y1 are ignored.
                plotter._userScale = new Point2F(x2, y2);
                plotter._userScaleOffset = new Point2F(0, 0);
                break;
        }

        // Any other type leaves the scale and offset unchanged but still reaches this call.
        plotter.SC();
    }
}
