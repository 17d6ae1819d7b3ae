/*
 * Pairs an AttributesModel with the Type of its data in a mutable struct; the readonly getters can
 * be read on readonly instances without defensive copies.
 */
using System;

namespace SpinFire.Graphics.Interfaces
{
    public struct PartAttribute
    {
        #region Properties
        public Models.AttributesModel AttributesModel { readonly get ; set; }

        public Type DataType { readonly get; set; }
        #endregion

        #region Constructors

        public PartAttribute(Models.AttributesModel attributesModel, Type dataType)
        {
            AttributesModel = attributesModel;
            DataType = dataType;
        }

        #endregion
    }
}
