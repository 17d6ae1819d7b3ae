namespace SpinFire.License
{
    /// <summary>
    /// Identities derived from a seat ID.
    /// </summary>
    public static class SeatIdentity
    {
        /// <summary>
        /// The short form of a seat ID that is sent to the licence server with the seat: the
        /// KeyHasher hash of "seat.key.identity", so the same seat gives another value for
        /// another key or identity.
        /// </summary>
        public sealed class TruncatedId
        {
            private readonly KeyHasher hasher;

            public TruncatedId(string seatId, string key, string identity)
            {
                hasher = new KeyHasher(string.Join(".", seatId, key, identity));
            }

            public override string ToString()
            {
                return hasher.ToString();
            }
        }
    }
}
