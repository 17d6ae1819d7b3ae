/*
 * Reports that a service has started, giving its process id and its endpoint text. The constructor
 * takes the process id first and the endpoint second, the reverse of the field order.
 */
using System;

namespace SpinFire.Common.EventArguments
{
    public class ServiceStartedEventArgs : EventArgs
    {
        private readonly string _endPoint;
        private readonly int _processId;

        public string EndPoint => _endPoint;
        public int ProcessId => _processId;

        public ServiceStartedEventArgs(int processId, string endPoint)
        {
            _processId = processId;
            _endPoint = endPoint;
        }
    }
}
