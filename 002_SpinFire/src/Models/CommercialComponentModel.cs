namespace SpinFire.Models
{
    /// <summary>
    /// A commercial component credited in the About dialog: the credit and its copyright line.
    /// </summary>
    public class CommercialComponentModel
    {
        public CommercialComponentModel(string description, string copyright)
        {
            Description = description;
            Copyright = copyright;
        }

        public string Description { get; }

        public string Copyright { get; }
    }
}
