/*
 * Holds packing results in four lists that the constructor creates empty, so callers can add to
 * them straight away: counts per part, total counts, filled weight, and weight including the
 * container.
 */
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Packing3D;

public class ResultsDataModel {
    public List<int[]> TotalNumberPackedByPart;
    public List<int> TotalNumberPacked;
    public List<double> TotalFilledWeight;
    public List<double> TotalWeightIncludingContainer;
    public ResultsDataModel() {
        TotalNumberPackedByPart = new List<int[]>();
        TotalNumberPacked = new List<int>();
        TotalFilledWeight = new List<double>();
        TotalWeightIncludingContainer = new List<double>();
    }
}
