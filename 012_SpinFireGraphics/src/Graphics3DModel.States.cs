using System;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        /// <summary>Sets an item property in every view; see the overload with a view index.</summary>
        private void SetAssemblyItemStatePropertyFromGraphics3DView<T>(AssemblyItemModel assemblyItemModel, T value,
            Action<Graphics3DView, AssemblyItemModel, T> stateSetter,
            Action<Graphics3DView, AssemblyItemModel, T> flushTemporary = null, bool applyStyle = true)
        {
            SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, -1, value, stateSetter, flushTemporary, applyStyle);
        }

        /// <summary>
        /// Sets an item property in one view (-1: every view). In each view the temporary look is
        /// flushed first, then the value is stored by <paramref name="stateSetter"/>, and with
        /// <paramref name="applyStyle"/> the item is drawn as its stored state says.
        /// </summary>
        private void SetAssemblyItemStatePropertyFromGraphics3DView<T>(AssemblyItemModel assemblyItemModel, int viewIndex, T value,
            Action<Graphics3DView, AssemblyItemModel, T> stateSetter,
            Action<Graphics3DView, AssemblyItemModel, T> flushTemporary = null, bool applyStyle = true)
        {
            IEnumerable<Graphics3DView> views = viewIndex == -1 ? Graphics3DViews : new[] { Graphics3DViews[viewIndex] };
            foreach (Graphics3DView graphics3DView in views)
            {
                if (graphics3DView == null)
                    continue;
                flushTemporary?.Invoke(graphics3DView, assemblyItemModel, value);
                stateSetter?.Invoke(graphics3DView, assemblyItemModel, value);
                if (applyStyle)
                    graphics3DView.ApplyAssemblyItemStateStyle(assemblyItemModel);
            }
        }
    }
}
