using HPS;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Sectioning
{
  /// <summary>
  /// Class for displaying section cut visuals
  /// </summary>
  public partial class SectionCutGraphicsModel
  {
    #region Fields

    /// <summary>
    /// Name of the section cut geometry for a sectioned model.
    /// </summary>
    public const string SectionCutGeometryName = "PellenixSectionCutGeometry";

    /// <summary>
    /// The cutting planes (one array of planes per cutting plane).
    /// Each cutting plane has one entry per view. Bundling each by view causes less objects in the Stream Cache.
    /// </summary>
    private readonly List<CuttingSectionKey[]> m_CuttingPlaneArrays;

    /// <summary>
    /// if true then ignore planes changed notifications. To be used during dragging. 
    /// </summary>
    private bool m_IsDragging = false;

    /// <summary>
    /// The graphics 3d model supporting this section cut.
    /// </summary>
    private readonly Graphics3DModel _graphics3DModel;
    #endregion Fields

    #region Accessors

    public Graphics3DModel Graphics3DModel
    {
      get
      {
        return _graphics3DModel;
      }
    }

    /// <summary>
    /// Gets and sets whether the section plane is being moved.
    /// Sets whether the section plane is being moved.
    /// </summary>
    /// <remarks>
    /// We still need to inform the VisualizePart to RebuildSection when dragging begins to setup for CutGeometry to work.
    /// When dragging stops, we want to rebuild the section to make cut geometry work.
    /// We don't want to do anything while dragging.
    /// This is why we have the complicated if statement below.
    /// </remarks>
    public bool IsDragging
    {
      set
      {
        // Acts only on a real change, so setting the same value twice never regathers geometry.
        if (m_IsDragging != value)
        {
          m_IsDragging = value;

          if (!m_IsDragging) // Dragging stopped
          {
            // Cut geometry is not correct when dragging so recalculate.
            GatherCutGeometry(true);
          }
        }
      }
    }
    #endregion Accessors

    /// <summary> Instantiate more cutting plane lists. </summary>
    /// <param name="numberOfPlanes"> Total number of planes to insert </param>
    private void InitializePlanes(int numberOfPlanes)
    {
      // Slots are only ever added, never removed; fewer plane sets leave the extra slots in place,
      // and ClearPlanes empties them when resetPlanes is set.
      if (m_CuttingPlaneArrays.Count < numberOfPlanes) //If new plane(s) is added
      {
        // We do this to update display capping so that new section can be inserted into existing cutting planes
        Graphics3DModel.UpdateSectionCutFacesAndEdges();

        CuttingSectionKit cuttingSectionKit = new CuttingSectionKit();
        // Each new key starts with a single placeholder plane; SetPlanes later replaces its planes
        // with the real set.
        cuttingSectionKit.SetPlanes(new Plane[1]);

        for (int arrayIndex = m_CuttingPlaneArrays.Count; arrayIndex < numberOfPlanes; arrayIndex++)
        {
          // Every view gets its own key for each plane set, so indexing by viewIndex assumes
          // MaxNumberOfGraphicsViews views exist.
          CuttingSectionKey[] cuttingSectionKeys = new CuttingSectionKey[Graphics3DModel.MaxNumberOfGraphicsViews];
          for (int viewIndex = 0; viewIndex < Graphics3DModel.MaxNumberOfGraphicsViews; viewIndex++)
          {
            cuttingSectionKeys[viewIndex] = Graphics3DModel.Graphics3DViews[viewIndex].SectionSegmentKey.InsertCuttingSection(cuttingSectionKit);
          }
          m_CuttingPlaneArrays.Add(cuttingSectionKeys);
        }
      }
    }

    /// <summary>
    /// Flush cut geometry from each view.
    /// </summary>
    public void FlushCutGeometry()
    {
      foreach (Graphics3DView graphics3DView in Graphics3DModel.Graphics3DViews)
      {
        graphics3DView.FlushCutGeometry();
      }
    }

    /// <summary>
    /// Gather the cut geometry.
    /// </summary>
    public void GatherCutGeometry(bool updateCanvas = true)
    {
      // Old cut geometry is flushed and the canvas updated before gathering, so the gather works
      // from the current cutting planes.
      FlushCutGeometry();
      Graphics3DModel.SynchronousUpdateCanvas();

      Graphics3DModel.GatherCutGeometry();

      // Update Cross-section Area when the sections are updated
      if (Graphics3DModel.SectionCutModel.IsTracking)
      {
        // Area is recomputed only while tracking is on, and after the gather so it uses the new
        // cut faces.
        Graphics3DModel.SectionCutModel.TrackAreaProperties();
      }

      if (updateCanvas)
      {
        Graphics3DModel.SynchronousUpdateCanvas();
      }
    }

    /// <summary> Clear all section planes </summary>
    public void ClearPlanes()
    {
      foreach (CuttingSectionKey[] planeArray in m_CuttingPlaneArrays)
      {
        Plane[] planes;
        // The plane count is read from the first view's key and used for every view, which assumes
        // all views hold the same planes.
        if (planeArray.Length > 0 && planeArray[0].ShowPlanes(out planes))
        {
          for (int viewIndex = 0; viewIndex < Graphics3DModel.MaxNumberOfGraphicsViews; viewIndex++)
          {
            planeArray[viewIndex].EditPlanesByDeletion(0, (ulong)planes.Length);
          }
        }
      }

      FlushCutGeometry();
    }

    /// <summary>
    /// Sets the specified planes as the planes being used for section cutting. Also can clear the existing section planes.
    /// </summary>
    /// <param name="planeArrays">The new planes to be used for sections. Each array is another combination for each section.</param>
    /// <param name="gatherCutGeometry">The cut geometry should be regathered after setting the new planes.</param>
    /// <param name="resetPlanes">Whether or not the planes should be cleared</param>
    public void SetPlanes(List<Plane[]> planeArrays, bool gatherCutGeometry, bool resetPlanes)
    {
      int numberOfPlanes = planeArrays.Count;

      InitializePlanes(numberOfPlanes);

      if (resetPlanes)
      {
        ClearPlanes();
      }

      for (int arrayIndex = 0; arrayIndex < numberOfPlanes; arrayIndex++)
      {
        for (int viewIndex = 0; viewIndex < Graphics3DModel.MaxNumberOfGraphicsViews; viewIndex++)
        {
          m_CuttingPlaneArrays[arrayIndex][viewIndex].SetPlanes(planeArrays[arrayIndex]);
        }
      }

      // We only want to gather new cut geometry if it's been enabled to do so and the section being applied
      // is not an interactive plane movement event
      if (!m_IsDragging & gatherCutGeometry)
      {
        GatherCutGeometry(resetPlanes);
      }
    }

    /// <summary> Dispose the graphical elements from the model </summary>
    public void Dispose()
    {
      foreach (CuttingSectionKey[] planeArray in m_CuttingPlaneArrays)
      {
        for (int viewIndex = 0; viewIndex < Graphics3DModel.MaxNumberOfGraphicsViews; viewIndex++)
        {
          planeArray[viewIndex].Delete();
        }
      }
    }

    /// <summary> Create a new section cut graphics model </summary>
    /// <param name="graphics3DModel"> The Graphics3DModel containing all the graphical content </param>
    public SectionCutGraphicsModel(SpinFire.Graphics.Graphics3DModel graphics3DModel)
    {
      _graphics3DModel = graphics3DModel;
      m_CuttingPlaneArrays = new List<CuttingSectionKey[]>();

      CuttingSectionAttributeKit atr = new CuttingSectionAttributeKit();

      // Capping is turned off and cutting is limited to the model segment, so cut faces come from
      // the gathered cut geometry instead.
      atr.SetCappingLevel(CuttingSection.CappingLevel.Off);
      atr.SetCuttingLevel(CuttingSection.CuttingLevel.Local);

      Graphics3DModel.ModelSegmentKey.SetCuttingSectionAttribute(atr);
    }
  }
}
