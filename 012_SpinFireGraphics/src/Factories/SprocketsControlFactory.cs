/*
 * Creates SprocketsControl instances through a replaceable static factory instance. By default it
 * constructs a plain SprocketsControl. A subclass passed to SetCustomGraphicsFactory can override
 * CreateSprocketsControlInternal, and passing null restores the default factory. The choice is
 * static state shared by every caller.
 */
namespace SpinFire.Graphics.Factories
{
    public class SprocketsControlFactory
    {
        #region Private Fields
        private static SprocketsControlFactory customSprocketsControlFactory = new SprocketsControlFactory();
        #endregion

        #region Private Methods
        protected virtual Controls.SprocketsControl CreateSprocketsControlInternal()
        {
            return new Controls.SprocketsControl();
        }
        #endregion

        #region Public Methods
        public static void SetCustomGraphicsFactory(SprocketsControlFactory sprocketsControlFactory)
        {
            customSprocketsControlFactory = sprocketsControlFactory ?? new SprocketsControlFactory();
        }

        public static Controls.SprocketsControl CreateSprocketsControl()
        {
            return customSprocketsControlFactory.CreateSprocketsControlInternal();
        }
        #endregion
    }
}
