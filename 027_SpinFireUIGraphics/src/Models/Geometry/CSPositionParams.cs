namespace SpinFire.UI.Graphics.Models.Geometry
{
  using System.Runtime.Serialization;


  /**
   * <summary>
   * A data model for <see cref="CSPositionParams"/> instance
   * </summary>
   */

  [DataContract]
  public sealed class CSPositionParams
  {
    /**
     * <summary>
     * "X" coord of the position point
     * </summary>
     */
    private float x;

    /**
     * <summary>
     * "Y" coord of the position point
     * </summary>
     */
    private float y;

    /**
     * <summary>
     * "Z" coord of the position point
     * </summary>
     */
    private float z;

    /**
     * <summary>
     * Agent, picking position point
     * </summary>
     */
    private PositionPickType pickType;


    /**
     * <summary>
     * Initializes position params
     * </summary>
     */

    public CSPositionParams(
      float x = 0.0f,
      float y = 0.0f,
      float z = 0.0f,
      PositionPickType pickType = PositionPickType.None)
    {
      // All arguments default, so a parameterless call gives the origin with no pick agent.
      this.X = x;
      this.Y = y;
      this.Z = z;
      // None marks that no position was picked; the coordinates are still stored as given.
      this.PickType = pickType;
    }


    /**
     * <summary>
     * "X" coord of the position point
     * </summary>
     */

    [DataMember]
    public float X
    {
      get
      {
        return this.x;
      }

      set
      {
        this.x = value;
      }

    }


    /**
     * <summary>
     * "Y" coord of the position point
     * </summary>
     */

    [DataMember]
    public float Y
    {
      get
      {
        return this.y;
      }

      set
      {
        this.y = value;
      }

    }

    /**
     * <summary>
     * "Z" coord of the position point
     * </summary>
     */

    [DataMember]
    public float Z
    {
      get
      {
        return this.z;
      }

      set
      {
        this.z = value;
      }

    }

    /**
     * <summary>
     * Agent, picking position point
     * </summary>
     */

    [DataMember]
    public PositionPickType PickType
    {
      get
      {
        return this.pickType;
      }

      set
      {
        this.pickType = value;
      }

    }


    /**
     * <summary>
     * Defines position subtypes
     * </summary>
     */

    public enum PositionPickType
    {
      /**
       * <summary>
       * No position
       * </summary>
       */

      None,


      /**
       * <summary>
       * Point
       * </summary>
       */

      Point,

      /**
       * <summary>
       * Circle
       * </summary>
       */

      Circle,
    }
  }
}
