namespace SpinFire.License
{
    /// <summary>
    /// Identifies a product on this machine: the first four characters of the product code
    /// followed by six digits taken from the volume serial (CodeBuilder). Empty when no volume
    /// serial can be read.
    /// </summary>
    public sealed class ProductIdentity
    {
        private readonly CodeBuilder code;

        public ProductIdentity(string product)
        {
            code = new CodeBuilder(product ?? string.Empty);
        }

        public override string ToString()
        {
            return code.ToString();
        }
    }
}
