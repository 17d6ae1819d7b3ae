/*
 * Copies visibility settings from an HPS VisibilityKit onto either a VisibilityControl or another
 * VisibilityKit, one attribute at a time in the same fixed order for both targets. For each of the
 * 22 attributes, a value the source holds is written to the target whether it is true or false,
 * while an attribute the source leaves unset is either kept as the target has it or, when rewrite
 * is true, unset on the target too. Both methods return their target so calls can be chained.
 */
using HPS;

namespace SpinFire.Graphics.Utilities;

public static class VisibilityUtilities {
    /// <summary>
    /// With rewrite left false this merges, changing only attributes present in the source; with
    /// rewrite true the control ends up matching the source for all 22 attributes.
    /// </summary>
    public static VisibilityControl ApplyVisibility(this VisibilityControl visibilityControl,
                                                    VisibilityKit visibility,
                                                    bool rewrite = false) {
        // show is reused for every attribute and only read right after a Show call has returned
        // true, so an earlier value never carries over.
        bool show;
        // Each Show call reports whether the kit holds that attribute and puts its value into
        // show; a held false is copied as false, which differs from leaving the attribute unset.
        if (visibility.ShowAdjacentEdges(out show))
            visibilityControl.SetAdjacentEdges(show);
        else if (rewrite)
            visibilityControl.UnsetAdjacentEdges();
        // Example: the source holds CutEdges false and no CutFaces; the control gets CutEdges
        // false, and CutFaces is kept unless rewrite is true, in which case it is unset.
        if (visibility.ShowCutEdges(out show))
            visibilityControl.SetCutEdges(show);
        else if (rewrite)
            visibilityControl.UnsetCutEdges();
        if (visibility.ShowCutFaces(out show))
            visibilityControl.SetCutFaces(show);
        else if (rewrite)
            visibilityControl.UnsetCutFaces();
        // The order of these blocks has no effect on the result, since each reads and writes only
        // its own attribute.
        if (visibility.ShowCuttingSections(out show))
            visibilityControl.SetCuttingSections(show);
        else if (rewrite)
            visibilityControl.UnsetCuttingSections();
        if (visibility.ShowEdgeLights(out show))
            visibilityControl.SetEdgeLights(show);
        else if (rewrite)
            visibilityControl.UnsetEdgeLights();
        if (visibility.ShowFaceLights(out show))
            visibilityControl.SetFaceLights(show);
        else if (rewrite)
            visibilityControl.UnsetFaceLights();
        if (visibility.ShowFaces(out show))
            visibilityControl.SetFaces(show);
        else if (rewrite)
            visibilityControl.UnsetFaces();
        if (visibility.ShowGenericEdges(out show))
            visibilityControl.SetGenericEdges(show);
        else if (rewrite)
            visibilityControl.UnsetGenericEdges();
        if (visibility.ShowHardEdges(out show))
            visibilityControl.SetHardEdges(show);
        else if (rewrite)
            visibilityControl.UnsetHardEdges();
        if (visibility.ShowInteriorSilhouetteEdges(out show))
            visibilityControl.SetInteriorSilhouetteEdges(show);
        else if (rewrite)
            visibilityControl.UnsetInteriorSilhouetteEdges();
        if (visibility.ShowLines(out show))
            visibilityControl.SetLines(show);
        else if (rewrite)
            visibilityControl.UnsetLines();
        if (visibility.ShowMarkerLights(out show))
            visibilityControl.SetMarkerLights(show);
        else if (rewrite)
            visibilityControl.UnsetMarkerLights();
        if (visibility.ShowMarkers(out show))
            visibilityControl.SetMarkers(show);
        else if (rewrite)
            visibilityControl.UnsetMarkers();
        if (visibility.ShowMeshQuadEdges(out show))
            visibilityControl.SetMeshQuadEdges(show);
        else if (rewrite)
            visibilityControl.UnsetMeshQuadEdges();
        if (visibility.ShowNonCulledEdges(out show))
            visibilityControl.SetNonCulledEdges(show);
        else if (rewrite)
            visibilityControl.UnsetNonCulledEdges();
        if (visibility.ShowPerimeterEdges(out show))
            visibilityControl.SetPerimeterEdges(show);
        else if (rewrite)
            visibilityControl.UnsetPerimeterEdges();
        // The three shadow attributes are copied separately, so a source holding only
        // ShadowCasting leaves emitting and receiving as the target had them unless rewrite is
        // set.
        if (visibility.ShowShadowCasting(out show))
            visibilityControl.SetShadowCasting(show);
        else if (rewrite)
            visibilityControl.UnsetShadowCasting();
        if (visibility.ShowShadowEmitting(out show))
            visibilityControl.SetShadowEmitting(show);
        else if (rewrite)
            visibilityControl.UnsetShadowEmitting();
        if (visibility.ShowShadowReceiving(out show))
            visibilityControl.SetShadowReceiving(show);
        else if (rewrite)
            visibilityControl.UnsetShadowReceiving();
        if (visibility.ShowText(out show))
            visibilityControl.SetText(show);
        else if (rewrite)
            visibilityControl.UnsetText();
        if (visibility.ShowVertices(out show))
            visibilityControl.SetVertices(show);
        else if (rewrite)
            visibilityControl.UnsetVertices();
        // Windows is the last attribute; a new attribute needs a block in both methods, or the two
        // overloads would copy different sets.
        if (visibility.ShowWindows(out show))
            visibilityControl.SetWindows(show);
        else if (rewrite)
            visibilityControl.UnsetWindows();
        // Returning the same control lets further Set calls be chained after the copy.
        return visibilityControl;
    }

    /// <summary>
    /// Kit-to-kit form with the same rules; destinationVisibility is changed in place and also
    /// returned, and sourceVisibility is only read.
    /// </summary>
    public static VisibilityKit ApplyVisibility(this VisibilityKit destinationVisibility,
                                                VisibilityKit sourceVisibility,
                                                bool rewrite = false) {
        bool show;
        // Example: merging a source with only Lines true into a destination with Faces false and
        // Lines false yields Faces false and Lines true; with rewrite true Faces is unset instead.
        if (sourceVisibility.ShowAdjacentEdges(out show))
            destinationVisibility.SetAdjacentEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetAdjacentEdges();
        if (sourceVisibility.ShowCutEdges(out show))
            destinationVisibility.SetCutEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetCutEdges();
        if (sourceVisibility.ShowCutFaces(out show))
            destinationVisibility.SetCutFaces(show);
        else if (rewrite)
            destinationVisibility.UnsetCutFaces();
        if (sourceVisibility.ShowCuttingSections(out show))
            destinationVisibility.SetCuttingSections(show);
        else if (rewrite)
            destinationVisibility.UnsetCuttingSections();
        if (sourceVisibility.ShowEdgeLights(out show))
            destinationVisibility.SetEdgeLights(show);
        else if (rewrite)
            destinationVisibility.UnsetEdgeLights();
        if (sourceVisibility.ShowFaceLights(out show))
            destinationVisibility.SetFaceLights(show);
        else if (rewrite)
            destinationVisibility.UnsetFaceLights();
        // Unsetting with rewrite removes the attribute from the destination kit, so a later
        // control apply of that kit with rewrite false leaves the target's faces untouched.
        if (sourceVisibility.ShowFaces(out show))
            destinationVisibility.SetFaces(show);
        else if (rewrite)
            destinationVisibility.UnsetFaces();
        if (sourceVisibility.ShowGenericEdges(out show))
            destinationVisibility.SetGenericEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetGenericEdges();
        if (sourceVisibility.ShowHardEdges(out show))
            destinationVisibility.SetHardEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetHardEdges();
        if (sourceVisibility.ShowInteriorSilhouetteEdges(out show))
            destinationVisibility.SetInteriorSilhouetteEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetInteriorSilhouetteEdges();
        if (sourceVisibility.ShowLines(out show))
            destinationVisibility.SetLines(show);
        else if (rewrite)
            destinationVisibility.UnsetLines();
        if (sourceVisibility.ShowMarkerLights(out show))
            destinationVisibility.SetMarkerLights(show);
        else if (rewrite)
            destinationVisibility.UnsetMarkerLights();
        if (sourceVisibility.ShowMarkers(out show))
            destinationVisibility.SetMarkers(show);
        else if (rewrite)
            destinationVisibility.UnsetMarkers();
        if (sourceVisibility.ShowMeshQuadEdges(out show))
            destinationVisibility.SetMeshQuadEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetMeshQuadEdges();
        if (sourceVisibility.ShowNonCulledEdges(out show))
            destinationVisibility.SetNonCulledEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetNonCulledEdges();
        if (sourceVisibility.ShowPerimeterEdges(out show))
            destinationVisibility.SetPerimeterEdges(show);
        else if (rewrite)
            destinationVisibility.UnsetPerimeterEdges();
        // Shadow attributes follow the same held or unset rule as all others; no attribute's
        // outcome depends on another.
        if (sourceVisibility.ShowShadowCasting(out show))
            destinationVisibility.SetShadowCasting(show);
        else if (rewrite)
            destinationVisibility.UnsetShadowCasting();
        if (sourceVisibility.ShowShadowEmitting(out show))
            destinationVisibility.SetShadowEmitting(show);
        else if (rewrite)
            destinationVisibility.UnsetShadowEmitting();
        if (sourceVisibility.ShowShadowReceiving(out show))
            destinationVisibility.SetShadowReceiving(show);
        else if (rewrite)
            destinationVisibility.UnsetShadowReceiving();
        if (sourceVisibility.ShowText(out show))
            destinationVisibility.SetText(show);
        else if (rewrite)
            destinationVisibility.UnsetText();
        if (sourceVisibility.ShowVertices(out show))
            destinationVisibility.SetVertices(show);
        else if (rewrite)
            destinationVisibility.UnsetVertices();
        // Passing the same kit as source and destination changes nothing, since each held
        // attribute is written back with the value just read and an unset one stays unset.
        if (sourceVisibility.ShowWindows(out show))
            destinationVisibility.SetWindows(show);
        else if (rewrite)
            destinationVisibility.UnsetWindows();
        // Returns the destination itself, so the caller's kit already reflects every change made
        // above.
        return destinationVisibility;
    }
}
