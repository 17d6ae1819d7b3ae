internal sealed class Fnv1aHash
{
    /// <summary>
    /// Returns a case-sensitive hash to provide fast filtering
    /// of command names
    /// </summary>
    internal static uint ComputeHash(string caseSensitiveCommand)
    {
        uint hash = 0;
        // A null command hashes to 0.
        if (caseSensitiveCommand != null)
        {
            hash = 2166136261; // FNV offset basis
            for (int i = 0; i < caseSensitiveCommand.Length; ++i)
            {
                // Multiplication is unchecked uint arithmetic, so it wraps modulo 2^32 as FNV-1a
                // requires rather than throwing.
                hash = (caseSensitiveCommand[i] ^ hash) * 16777619; // FNV prime
            }
        }
        return hash;
    }
}
