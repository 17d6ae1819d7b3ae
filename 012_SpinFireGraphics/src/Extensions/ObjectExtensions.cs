namespace SpinFire.Graphics.Extensions
{
    /// <summary>Hash codes that treat a missing value as 0 instead of throwing.</summary>
    public static class ObjectExtensions
    {
        public static int GetHashCodeSafe<T>(this T value) => value == null ? 0 : value.GetHashCode();
    }
}
