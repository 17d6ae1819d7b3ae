/*
 * Carries graphics models keyed by name, each to be added as a new document.
 */
using System.Collections.Generic;

namespace SpinFire.Graphics.Messages
{
    public class AddGraphicsModelsAsNewDocumentsMessage
    {
        private readonly Dictionary<string, GraphicsModel> _graphicsModelsByName;

        /// <summary>
        /// Hands back the same dictionary instance the constructor received, not a copy.
        /// </summary>
        public Dictionary<string, GraphicsModel> GraphicsModelsByName => _graphicsModelsByName;

        public AddGraphicsModelsAsNewDocumentsMessage(Dictionary<string, GraphicsModel> graphicsModelsByName)
        {
            this._graphicsModelsByName = graphicsModelsByName;
        }
    }
}
