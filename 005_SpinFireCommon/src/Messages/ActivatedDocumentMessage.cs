namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message used to communicate that active document changed (Is 3D), this message only applies to 2D/3D documents
	/// </summary>
	public class ActivatedDocumentMessage
	{
		#region Properties

		/// <summary>
		/// True, if active document in application is 3D
		/// </summary>
		private readonly bool is3DDocument;

		/// <summary>
		/// If true update the document
		/// </summary>
		private readonly bool update3DStatus;

		/// <summary>
		/// True, if active document in application is 3D
		/// </summary>
		public bool Is3DDocument => is3DDocument;

		/// <summary>
		/// True, if easily to update last 3d document
		/// </summary>
		public bool Update3DStatus => update3DStatus;

		#endregion

		/// <summary>
		/// Parametrized constructor
		/// </summary>
		/// <param name="is3DDocument">Is 3D flag value</param>
		/// <param name="update3DStatus">True, if easily to update last 3d document</param>
		public ActivatedDocumentMessage(bool is3DDocument, bool update3DStatus = false)
		{
			// Both flags are fixed at construction; update3DStatus defaults to false, so callers
			// that pass only the 3D flag never request the status update.
			this.is3DDocument = is3DDocument;
			this.update3DStatus = update3DStatus;
		}
	}
}
