using HPS;
using System;
using SpinFire.IO.Data.Markups.Linear;


namespace SpinFire.Graphics.Models
{
    /// <summary>
    /// Represents the settings and geometry of a tube section markup segment
    /// </summary>
    public class TubeSection
    {
        private readonly TubeSectionData _tubeSectionData;
        public TubeSectionData TubeSectionData
        {
            get { return _tubeSectionData; }
        }

        /// <summary>
        /// These constants are a helix step of 10 degrees (pi/18) and a control-point delta of
        /// 0.05.
        /// </summary>
        private const double TUBERIMHELIXTHETA = Math.PI/18;
        private const double CONTROLPOINTDELTA = 0.05;
    }
    

}
