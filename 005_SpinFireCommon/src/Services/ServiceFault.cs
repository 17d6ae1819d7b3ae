/*
 * Data contract that carries an error message across the service boundary; only Message is
 * serialized, and it is set once through the constructor.
 */
namespace SpinFire.Common.Services
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ServiceFault
    {
        private string message;

        [DataMember]
        public string Message
        {
            get
            {
                return this.message;
            }
            private set
            {
                this.message = value;
            }
        }

        public ServiceFault(string message)
        {
            this.Message = message;
        }
    }
}
