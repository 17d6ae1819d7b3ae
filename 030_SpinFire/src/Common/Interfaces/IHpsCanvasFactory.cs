/*
 * Contract that HpsCanvasFactory delegates to; each overload matches one HpsCanvasModel
 * constructor.
 */
using System;

using HPS;

using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Common.Interfaces;
public interface IHpsCanvasFactory
{
    HpsCanvasModel CreateModel();
    HpsCanvasModel CreateModel(Canvas canvas);
    HpsCanvasModel CreateModel(WindowKey windowKey);
    HpsCanvasModel CreateModel(IntPtr windowHandle, String name, ApplicationWindowOptionsKit options);
}
