/*
 * Carries a render mode and a flag saying whether it targets the entire model, both fixed at
 * construction.
 */
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Messages
{
    public class RenderModeMessage
    {
        private readonly RenderMode _renderMode;
        private readonly bool _isEntireModel;
        public RenderMode RenderMode => _renderMode;
        public bool IsEntireModel => _isEntireModel;

        public RenderModeMessage(RenderMode renderMode, bool isEntireModel)
        {
            this._renderMode = renderMode;
            this._isEntireModel = isEntireModel;
        }
    }
}
