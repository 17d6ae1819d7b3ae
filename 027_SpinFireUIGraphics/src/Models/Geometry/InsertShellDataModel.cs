namespace SpinFire.UI.Graphics.Models.Geometry
{
  using System.Runtime.Serialization;


  /**
   * <summary>
   * A data model for inserting shells instance
   * </summary>
   */
  [DataContract]
  public class InsertShellDataModel
  {
    /**
     * <summary>
     * The shell unique id
     * </summary>
     */
    private string shellId;

    /**
     * <summary>
     * The shell message
     * </summary>
     */
    private string message;


    /**
     * <summary>
     * The shell unique id
     * </summary>
     *
     */
    [DataMember]
    public string ShellId
    {
      get
      {
        return this.shellId;
      }

      set
      {
        this.shellId = value;
      }

    }


    /**
     * <summary>
     * The shell message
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
      return this.ShellId + ". " + this.Message + ")";
    }


    /**
     * <summary>
     * Initializes style parameters of an instance
     * </summary>
     */

    public InsertShellDataModel(string shellId, string message)
    {
      // The id and message are stored unchecked, so null or duplicate ids are accepted.
      this.ShellId = shellId;
      this.Message = message;
    }
  }
}
