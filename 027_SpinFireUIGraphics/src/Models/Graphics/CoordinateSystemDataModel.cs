namespace SpinFire.UI.Graphics.Models.Graphics
{
  using global::SpinFire.Graphics.Models.Markups;
  using global::SpinFire.LinearAlgebra.Primitives;
  using System;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.Windows;
  using System.Windows.Media.Media3D;

  /**
   * <summary>
   * A data model for <see cref="CoordinateSystemModel"/> instance
   * </summary>
   */
  [DataContract]
  public class CoordinateSystemDataModel
  {
    private int index;
    private string name;
    private float[][] matrix;
    private bool isVisible;

    /**
     * <summary>
     * The index of an instance
     * </summary>
     */
    [DataMember]
    public int Index
    {
      get
      {
        return this.index;
      }

      set
      {
        this.index = value;
      }
    }


    /**
     * <summary>
     * The name of an instance
     * </summary>
     */

    [DataMember]
    public string Name
    {
      get
      {
        return this.name;
      }

      set
      {
        this.name = value;
      }

    }


    /**
     * <summary>
     * The modelling matrix of an instance, split into rows of four elements
     * </summary>
     */

    [DataMember]
    public float[][] Matrix
    {
      get
      {
        return this.matrix;
      }

      set
      {
        this.matrix = value;
      }

    }


    /**
     * <summary>
     * Whether an instance is visible
     * </summary>
     */

    [DataMember]
    public bool IsVisible
    {
      get
      {
        return this.isVisible;
      }

      set
      {
        this.isVisible = value;
      }

    }


    /**
     * <summary>
     * Returns a string that represents the current markup instance
     * </summary>
     */

    public override string ToString()
    {

      // If the "Visible" or "Hidden" resource is missing, TryFindResource returns null and the
      // third placeholder formats as empty text.
      return string.Format("{0}. {1} ({2})", this.Index, this.Name,
          Application.Current.TryFindResource(this.IsVisible ? "Visible" : "Hidden"));

    }


    /**
     * <summary>
     * Initializes style parameters of an instance
     * </summary>
     * 
     * <param name="index">
     * The index of an instance
     * </param>
     * 
     * <param name="coordinateSystemModel">
     * The instance of <see cref="CoordinateSystemModel"/> to take the needed values from
     * </param>
     */

    public CoordinateSystemDataModel(
        int index,
        CoordinateSystemModel coordinateSystemModel,
        int decimalPlaces,
        CoordinateSystemModel baseCoordinateSystemModel = null)
    {
      // The index is stored as given and shown first by ToString; it is not checked for uniqueness
      // or range.
      this.Index = index;
      this.Name = coordinateSystemModel.DisplayName;
      this.IsVisible = coordinateSystemModel.Visible;

      float[] coordinateSystemKit;

      // When the system is its own base, the relative transform is identity, so that case skips
      // the matrix read and inversion entirely.
      if (!ReferenceEquals(coordinateSystemModel, baseCoordinateSystemModel))
      {
        coordinateSystemKit = coordinateSystemModel.GetModellingMatrixElements();

        // With no base, the matrix is kept in the system's own absolute frame; with a base, it is
        // re-expressed relative to that base.
        if (baseCoordinateSystemModel != null)
        {
          // Invert on a singular base matrix has no usable result, so the base system must carry a
          // non-degenerate modelling matrix.
          var baseCoordinateSystemKit = new global::HPS.MatrixKit(baseCoordinateSystemModel.GetModellingMatrixElements());
          // The multiplication order matters: the system matrix is multiplied by the inverted
          // base, and swapping the operands gives a different transform.
          new global::HPS.MatrixKit(coordinateSystemKit).Multiply(baseCoordinateSystemKit.Invert()).ShowElements(out coordinateSystemKit);
        }
      }
      else
      {
        coordinateSystemKit = Matrix4x4F.Identity.Elements;
      }

      // Sixteen elements are rounded and then grouped by index divided by four, so elements 0 to 3
      // form row 0 and 12 to 15 form row 3; for example, 0.123456 with two decimal places becomes
      // 0.12.
      this.Matrix = coordinateSystemKit.Select((e, i) => new { Index = i, M = (float)Math.Round(e, decimalPlaces) })
        .GroupBy(p => p.Index / 4).Select(x => x.Select(y => y.M).ToArray()).ToArray();
    }

  }
}
