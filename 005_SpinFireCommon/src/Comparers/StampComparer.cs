namespace SpinFire.Common.Comparers
{
    using System.Collections.Generic;
    using ViewModels;

    /// <summary>
    /// Compares two stamps
    /// </summary>
    public class StampComparer : IEqualityComparer<StampViewModel>
    {
        /// <summary>
        /// Determines weather a stamp is equal to another
        /// </summary>
        /// <param name="firstStamp">The first stamp</param>
        /// <param name="secondStamp">The second stamp</param>
        /// <returns>True, if the stamps are equal; False otherwise</returns>
        public bool Equals(StampViewModel firstStamp, StampViewModel secondStamp)
        {
            // Reference equality (including both null) counts as equal without comparing any
            // fields.
            if (firstStamp != secondStamp)
            {
                // With distinct references, a null on either side is unequal; otherwise Font,
                // StampColor and Name must all match by Equals.
                if (firstStamp == null || secondStamp == null ||
                    !firstStamp.Font.Equals(secondStamp.Font) ||
                    !firstStamp.StampColor.Equals(secondStamp.StampColor) ||
                    !firstStamp.Name.Equals(secondStamp.Name))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets hash code for the specified object
        /// </summary>
        /// <param name="stamp">The specified object</param>
        /// <returns>An integer that represents the hash code</returns>
        public int GetHashCode(StampViewModel stamp)
        {
            // Combines the hash codes of StampColor and Name, so a null stamp throws here. Font is
            // left out: FontModel hashes per instance, so equal fonts can hash differently.
            unchecked
            {
                return (stamp.StampColor.GetHashCode() * 397) ^ stamp.Name.GetHashCode();
            }
        }
    }
}
