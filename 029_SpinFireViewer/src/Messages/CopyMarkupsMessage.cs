/*
 * Carries markup models to copy, built from an existing list or from one model; both constructors
 * leave MarkupModels as a list, so receivers handle one shape.
 */
using SpinFire.Graphics.Models.Markups;
using System.Collections.Generic;

namespace SpinFire.Viewer.Messages
{
    public class CopyMarkupsMessage
    {
        #region Construction

        public CopyMarkupsMessage(List<MarkupModel> markupModels)
        {
            #region Contracts

            #endregion

            #region Initialization

            MarkupModels = markupModels;

            #endregion
        }

        public CopyMarkupsMessage(MarkupModel markupModel)
        {
            #region Contracts

            #endregion

            #region Initialization

            // A single model is wrapped in a new one-element list, so a null argument gives a list
            // holding null, not a null list.
            MarkupModels = new List<MarkupModel>()
            {
                markupModel
            };

            #endregion
        }

        #endregion

        #region Properties

        public List<MarkupModel> MarkupModels { get; }

        #endregion
    }
}
