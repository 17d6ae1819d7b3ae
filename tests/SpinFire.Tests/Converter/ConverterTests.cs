using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Reflection;
using System.Threading.Tasks;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Converter;
using SpinFire.License;
using SpinFire.License.Managers;
using Xunit;

namespace SpinFire.Tests.Converter
{
    public class ConverterTests
    {
        [Fact]
        public void TheLicenceCheckBeforeAnImportRefusesWithoutALicence()
        {
            Assert.NotEqual(LicenseStatus.Valid, LicenseActivator.ActivateTrialWorker(LicenseHelper.Instance, false, out int daysLeft));
            Assert.Equal(0, daysLeft);
        }

        [Fact]
        public void ProgressIsSentHalvedPerPhaseAndOnlyWhenItChanges()
        {
            var master = new MasterChannel();
            var notification = new ConverterNotificationToMaster(new EventAggregator())
            {
                PipeChannel = (IConverterToMasterCommunication)master.GetTransparentProxy(),
                IsImportNow = true
            };

            notification.Handle(new ProcessingValueMessage(0.4));
            notification.Handle(new ProcessingValueMessage(0.4));
            notification.IsImportNow = false;
            notification.Handle(new ProcessingValueMessage(0.4));

            Assert.Equal(new[] { 20, 70 }, master.Progress);
        }

        /// <summary>The main program's end of an open pipe channel: records the progress it is sent.</summary>
        private class MasterChannel : RealProxy, IRemotingTypeInfo
        {
            public readonly List<int> Progress = new List<int>();

            public MasterChannel() : base(typeof(IConverterToMasterCommunication)) { }

            public string TypeName { get; set; }

            // Also the client channel (IClientChannel) that the pipe helpers look for.
            public bool CanCastTo(System.Type fromType, object o) => fromType.IsInterface;

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == nameof(IConverterToMasterCommunication.SetProgressValue))
                    Progress.Add((int)call.Args[0]);
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                object result = call.MethodName == "get_State" ? System.Enum.Parse(returnType, "Opened") : Task.FromResult(true);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
