// Stand-in for the Exchange reader's native call that lists the files a CAD model was read from. The
// stand-in reads no files, so it names none and says so.
using System;

namespace SpinFire.Graphics
{
    public static class hps_exchange_cad_model
    {
        /// <summary>
        /// The files the model was read from (its own and its nested parts), the files it refers to,
        /// and those it refers to inside itself; false with the reason when they are not known.
        /// </summary>
        public static bool hps_exchange_cad_model_get_nested_filenames(IntPtr cadModel, ref string[] fileNames, ref string[] referenceFileNames,
            ref string[] internalReferenceFileNames, ref string message, bool includeMissingFiles)
        {
            fileNames = new string[0];
            referenceFileNames = new string[0];
            internalReferenceFileNames = new string[0];
            message = HPS.Exchange.Entity.Get(cadModel) == null ? "The entity is not an Exchange model." : "The Exchange stand-in reads no files, so the model names none.";
            return false;
        }
    }
}
