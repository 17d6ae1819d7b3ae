/*
 * Pairs a list of untyped items with one alpha value meant for all of them. Nothing here checks
 * the alpha range or the item types.
 */
using System.Collections.Generic;

namespace SpinFire.Common.Messages
{
    public class ItemTransparencyApplyMessage
    {
        #region Private

        private readonly float alphaValue;

        private readonly List<object> items;

        #endregion

        public float AlphaValue => alphaValue;
        public List<object> Items => items;

        public ItemTransparencyApplyMessage(List<object> items, float alphaValue)
        {
            this.items = items;
            this.alphaValue = alphaValue;
        }
    }
}
