/*
 * Advances the frame. It turns the line type off and clears the polygon. It then shifts P1 and P2
 * back by half the P1-P2 extent and moves the pen forward by the same amount: along X when the
 * picture height is at least its width, otherwise along Y.
 */
using System;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Frame advance.</summary>
internal static class FrameRectangle
{
    public const string FrameCode = "FR";

    /// <summary>Execute FR.</summary>
    public static void ApplyFrameRectangle(FrameState plotter)
    {
        plotter._lineType = PlotterLineType.None;
        plotter._polygon.Clear();
        float temp;
        if (plotter._pictureHeight >= plotter._pictureWidth)
        {
            // With P1.X at 0 and P2.X at 1000, both points shift by -500 and the pen X gains 500.
            temp = Math.Abs(plotter._p1.X - plotter._p2.X) / 2;
            plotter._p1 = new Point2F(plotter._p1.X - temp, plotter._p1.Y);
            plotter._p2 = new Point2F(plotter._p2.X - temp, plotter._p2.Y);
            plotter._penPoint = new Point2F(plotter._penPoint.X + temp, plotter._penPoint.Y);
        }
        else
        {
            temp = Math.Abs(plotter._p1.Y - plotter._p2.Y) / 2;
            plotter._p1 = new Point2F(plotter._p1.X, plotter._p1.Y - temp);
            plotter._p2 = new Point2F(plotter._p2.X, plotter._p2.Y - temp);
            plotter._penPoint = new Point2F(plotter._penPoint.X, plotter._penPoint.Y + temp);
        }
    }
}
