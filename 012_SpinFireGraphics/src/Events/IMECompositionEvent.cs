/*
 * Carries the IME composition result and the current composition as a custom event tagged
 * IMEComposition; Clone builds a new event from the same two strings.
 */
namespace SpinFire.Graphics.Events
{
    public class IMECompositionEvent : BaseEvent
    {
        public string CompositionResult { get; }

        public string Composition { get; }

        public override HPS.Event Clone()
        {
            return new IMECompositionEvent(CompositionResult, Composition);
        }

        public IMECompositionEvent(string compositionResult, string composition) :
            base(EventTypes.IMEComposition)
        {
            CompositionResult = compositionResult;
            Composition = composition;
        }
    } 
}
