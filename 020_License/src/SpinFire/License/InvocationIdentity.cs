using System;

namespace SpinFire.License
{
    /// <summary>
    /// Identifies the machine the program is invoked on: the ten-character code CodeBuilder
    /// builds from the machine name.
    /// </summary>
    public sealed class InvocationIdentity
    {
        private readonly CodeBuilder code = new CodeBuilder();

        public InvocationIdentity()
        {
            code.BuildCode(Environment.MachineName);
        }

        public override string ToString()
        {
            return code.ToString();
        }
    }
}
