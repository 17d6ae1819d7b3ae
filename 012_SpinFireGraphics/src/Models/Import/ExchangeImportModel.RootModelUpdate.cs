using System.Threading;

namespace SpinFire.Graphics.Models.Import
{
    public partial class ExchangeImportModel
    {
        private int _updateCount;

        /// <summary>The Exchange model the import put at the top of the scene (null until one is given).</summary>
        public HPS.Exchange.CADModel RootCADModelExchange { get; set; }

        /// <summary>True while the top model is being reloaded.</summary>
        public bool IsUpdating() => Volatile.Read(ref _updateCount) > 0;

        /// <summary>Reloads the top Exchange model so that it takes the files loaded since; waits for the reload when asked.</summary>
        public void Update(bool wait)
        {
            var cadModel = RootCADModelExchange;
            if (cadModel == null)
            {
                return;
            }
            Interlocked.Increment(ref _updateCount);
            try
            {
                var notifier = cadModel.Reload();
                if (wait)
                {
                    notifier.Wait();
                }
            }
            finally
            {
                Interlocked.Decrement(ref _updateCount);
            }
        }
    }
}
