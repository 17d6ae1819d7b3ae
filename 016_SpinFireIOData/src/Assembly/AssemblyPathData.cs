/*
 * Represents a backslash-separated assembly tree path in two forms, as a segment array and as the
 * joined string. Either constructor derives one form from the other, and implicit conversions turn
 * strings or arrays into paths and back. Equality and hashing use only the joined string, so equal
 * strings give equal hashes.
 */
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Assembly
{
    public sealed class AssemblyPathData
    {
        public string[] AssemblyPath { get; }
        public string AssemblyPathAsString { get; }

        public static implicit operator string(AssemblyPathData assemblyPathData) { return assemblyPathData.ToString(); }
        public static implicit operator string[](AssemblyPathData assemblyPathData) { return assemblyPathData.ToStringArray(); }
        public static implicit operator AssemblyPathData(string assemblyPath) { return new AssemblyPathData(assemblyPath); }
        public static implicit operator AssemblyPathData(string[] assemblyPath) { return new AssemblyPathData(assemblyPath); }

        public override bool Equals(object compareObject)
        {
            if (compareObject == null) { return false; }
            // Compares the joined strings, so a path built from "A\B" equals one built from { "A",
            // "B" }; a plain string argument is compared the same way.
            if (compareObject is AssemblyPathData assemblyPathDataTypedObject) { return (assemblyPathDataTypedObject.AssemblyPathAsString == this.AssemblyPathAsString); }
            if (compareObject is string stringTypedObject) { return (stringTypedObject == this.AssemblyPathAsString); }
            return false;
        }

        public bool StartsWith(AssemblyPathData assemblyPathData)
        {
            if (assemblyPathData == null) { return false; }
            // A prefix can't be longer than this path, and this guard also keeps the indexed
            // lookup below within bounds.
            if (AssemblyPath.Length < assemblyPathData.AssemblyPath.Length) { return false; }

            // Checks segment by segment, so A\B\C starts with A\B, but A\Bx does not start with
            // A\B, unlike a plain string prefix test.
            bool result = assemblyPathData.AssemblyPath.Where((a, b) => { return AssemblyPath[b] != a; }).Any() == false;
            return result;
        }

        public override int GetHashCode() { return HashUtilities.HashObject(31, AssemblyPathAsString); }
        public override string ToString() { return AssemblyPathAsString; }
        public string[] ToStringArray() { return AssemblyPath; }
        public AssemblyPathData() { }

        public AssemblyPathData(string assemblyPath)
        {
            this.AssemblyPathAsString = assemblyPath;
            // Splits on backslash only, for example "Root\Sub\Part" becomes ["Root", "Sub",
            // "Part"], and "Root\" yields a trailing empty segment.
            this.AssemblyPath = AssemblyPathAsString.Split(new char[] { '\\' });
        }

        public AssemblyPathData(string[] assemblyPath)
        {
            this.AssemblyPath = assemblyPath;
            StringBuilder stringBuilder = new StringBuilder();
            // Reads element 0 without a check, so the array needs at least one segment. The rest
            // are joined with backslashes, for example { "A", "B" } becomes "A\B".
            stringBuilder.Append(AssemblyPath[0]);
            for (int i = 1; i < AssemblyPath.Length; i++) { stringBuilder.AppendFormat("\\{0}", AssemblyPath[i]); }
            this.AssemblyPathAsString = stringBuilder.ToString();
        }
    }
}
