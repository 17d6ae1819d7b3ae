/*
 * Carries a result string and a string giving its type, both plain text set once in the
 * constructor.
 */
namespace SpinFire.Graphics.Messages
{
    public class TrackingPropertiesMessage
    {
        private readonly string _result;
        private readonly string _resultType;
        public string Result => _result;
        public string ResultType => _resultType;
        public TrackingPropertiesMessage(string result, string resultType)
        {
            this._result = result;
            this._resultType = resultType;
        }
    }
}
