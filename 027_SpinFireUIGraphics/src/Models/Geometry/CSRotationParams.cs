namespace SpinFire.UI.Graphics.Models.Geometry
{
  using System.Runtime.Serialization;


  /**
   * <summary>
   * A data model for <see cref="CSRotationParams"/> instance
   * </summary>
   */
  [DataContract]
  public sealed class CSRotationParams
  {

    /**
     * <summary>
     * CS axis to rotate arround
     * </summary>
     */
    private AxisType axis;

    /**
     * <summary>
     * Size of the rotation angle
     * </summary>
     */
    private int angle;


    /**
     * <summary>
     * Initializes rotaton params
     * </summary>
     */

    public CSRotationParams(AxisType axis = AxisType.X, int angle = 0)
    {
      // Both arguments default, so a parameterless call gives X with a zero angle, which is no
      // rotation.
      this.Axis = axis;
      // The angle is an integer, so fractional angles cannot be stored; no range is enforced, so
      // values past a full turn are kept as given.
      this.Angle = angle;
    }


    /**
     * <summary>
     * CS axis to rotate arround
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
     * Size of the rotation angle
     * </summary>
     */

    [DataMember]
    public int Angle
    {
      get
      {
        return this.angle;
      }

      set
      {
        this.angle = value;
      }

    }

  }
}
