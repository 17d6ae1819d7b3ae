namespace SpinFire.UI.Graphics.Models.Geometry
{
  using System.Runtime.Serialization;


  /**
   * <summary>
   * A data model for <see cref="CSOrientationParams"/> instance
   * </summary>
   */
  [DataContract]
  public sealed class CSOrientationParams
  {
    /**
     * <summary>
     * "X" coord of the first orient point
     * </summary>
     */
    private float x;

    /**
     * <summary>
     * "Y" coord of the first orient point
     * </summary>
     */
    private float y;

    /**
     * <summary>
     * "Z" coord of the first orient point
     * </summary>
     */
    private float z;

    /**
     * <summary>
     * CS axis to which orientation is applied
     * </summary>
     */
    private AxisType axis;

    /**
     * <summary>
     * Orientation pick type
     * </summary>
     */
    private OrientationPickType pickType;


    /**
     * <summary>
     * Initializes orient params
     * </summary>
     */

    public CSOrientationParams(
      AxisType axis = AxisType.X,
      float x = 0.0f,
      float y = 0.0f,
      float z = 0.0f,
      OrientationPickType pickType = OrientationPickType.None)
    {
      // Every argument has a default, so a parameterless call yields the X axis, the origin point
      // and no pick type.
      this.X = x;
      this.Y = y;
      this.Z = z;
      // The axis is stored independently of the point; nothing here ties the point to the chosen
      // axis.
      this.Axis = axis;
      // The pick type only labels how the point was obtained; None is the default and means no
      // orientation was picked.
      this.PickType = pickType;
    }


    /**
     * <summary>
     * "X" coord of the first orient point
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
     * "Y" coord of the first orient point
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
     * "Z" coord of the first orient point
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
     * CS axis to which orientation is applied
     * </summary>
     */

    [DataMember]
    public AxisType Axis
    {
      get
      {
        return this.axis;
      }

      set
      {
        this.axis = value;
      }

    }


    /**
     * <summary>
     * Orientation pick type 
     * </summary>
     */

    [DataMember]
    public OrientationPickType PickType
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
     * Defines orientation subtypes
     * </summary>
     */

    public enum OrientationPickType
    {
      /**
       * <summary>
       * No orientation
       * </summary>
       */
      None,

      /**
       * <summary>
       * 2 points
       * </summary>
       */
      Points2,

      /**
       * <summary>
       * 3 points
       * </summary>
       */
      Points3,

      /**
       * <summary>
       * Normal
       * </summary>
       */
      Normal,

      /**
       * <summary>
       * Edge
       * </summary>
       */
      Edge,

      /**
       * <summary>
       * Axis
       * </summary>
       */
      Axis,
    }
  }
}
