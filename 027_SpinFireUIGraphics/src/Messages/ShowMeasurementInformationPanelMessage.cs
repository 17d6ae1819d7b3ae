/*
 * Bundles a markup operator manager, an information text and an optional display-name resource key
 * into one object; each value is set once by the constructor and then only read through its
 * getter.
 */
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Messages
{
    public class ShowMeasurementInformationPanelMessage
    {
        private readonly IMarkupOperatorManager _markupOperatorManager;
        private readonly string _informationMessage;
        private readonly string _displayNameResourceKey;

        public IMarkupOperatorManager MarkupOperatorManager
        {
            get { return _markupOperatorManager; }
        }

        public string InformationMessage
        {
            get { return _informationMessage; }
        }

        public string DisplayNameResourceKey
        {
            get { return _displayNameResourceKey; }
        }

        /// <summary>
        /// The display-name resource key defaults to null, so a call with two arguments leaves
        /// DisplayNameResourceKey null; no argument is checked for null.
        /// </summary>
        public ShowMeasurementInformationPanelMessage(IMarkupOperatorManager markupOperatorManager, string informationMessage, string displayNameResourceKey = null)
        {
            _markupOperatorManager = markupOperatorManager;
            _informationMessage = informationMessage;
            _displayNameResourceKey = displayNameResourceKey;
        }
    }
}
