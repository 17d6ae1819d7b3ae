namespace SpinFire.UI.Graphics.Models.Geometry
{
  using System.Runtime.Serialization;


  /**
   * <summary>
   * A data model for inserting svisible lines instance
   * </summary>
   */

  [DataContract]
  public class InsertLineDataModel
  {
    /**
     * <summary>
     * The line unique id
     * </summary>
     */
    private string lineId;

    /**
     * <summary>
     * The line message
     * </summary>
     */
    private string message;


    /**
     * <summary>
     * The line unique id
     * </summary>
     *
     */
    [DataMember]
    public string LineId
    {
      get
      {
        return this.lineId;
      }

      set
      {
        this.lineId = value;
      }
    }


    /**
     * <summary>
     * The line message
     * </summary>
     */

    [DataMember]
    public string Message
    {
      get
      {
        return this.message;
      }

      set
      {
        this.message = value;
      }

    }


    /**
     * <summary>
     * Returns a string that represents the current markup instance
     * </summary>
     */

    public override string ToString()
    {
      // A null id or message concatenates as empty text; the result ends with ")" even though no
      // "(" is written.
      return this.LineId + ". " + this.Message + ")";
    }


    /**
     * <summary>
     * Initializes style parameters of an instance
     * </summary>
     */

    public InsertLineDataModel(
        string lineId,
        string message)
    {
      // The id and message are stored unchecked, so null or duplicate ids are accepted.
      this.LineId = lineId;
      this.Message = message;
    }

  }
}
