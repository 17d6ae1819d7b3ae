/*
 * Contract that HpsViewFactory delegates to; each overload matches one HpsViewModel constructor.
 */
using System;

using HPS;

using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Common.Interfaces;

public interface IHpsViewFactory
{
    HpsViewModel CreateModel();
    HpsViewModel CreateModel(View view);
    HpsViewModel CreateModel(String name);
}
