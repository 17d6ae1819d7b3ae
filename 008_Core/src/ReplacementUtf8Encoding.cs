using System.Text;

/// <summary>
/// UTF-8 encoding replacing all BOMs in the text.
/// </summary>
internal class ReplacementUtf8Encoding : UTF8Encoding {
    public ReplacementUtf8Encoding() : base(true) {
    }

    public override byte[] GetBytes(string s) {
        s = s.Replace("\ufeff", "\ue200");
        return base.GetBytes(s);
    }
}
