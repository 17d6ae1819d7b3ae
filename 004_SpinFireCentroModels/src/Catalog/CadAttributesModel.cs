/*
 * Serializable subclass of DictionaryDataDocModel with no members of its own; the protected
 * constructor passes serialization data straight to the base.
 */
using System;
using System.Runtime.Serialization;

using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.Centro.Models.Catalog
{
    [Serializable]
    public class CadAttributesModel : DictionaryDataDocModel
    {
        protected CadAttributesModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public CadAttributesModel() { }
    }
}
