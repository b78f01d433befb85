/*
 * Checks the ActiveX wrapper's event plumbing without hosting a control. Calling the multicaster's
 * sink methods directly must raise the wrapper's .NET events, with the wrapper as sender and the
 * arguments unchanged and in order. A method call on the unhosted wrapper must throw
 * InvalidActiveXStateException.
 */
using System.Windows.Forms;
using AxMideRio;
using Xunit;

namespace EnterpriseApplications.Tests
{
    public class DongleTests
    {
        [Fact]
        public void SignDataFromTheSinkIsRaisedByTheControl()
        {
            using (var dongle = new AxNorveRix_Dongle())
            {
                object sender = null;
                string data = null;
                dongle.OnRecvSignData += (s, e) => { sender = s; data = e.data; };

                // Calling the sink method directly fires the event without any control or device.
                new AxNorveRix_DongleEventMulticaster(dongle).OnRecvSignData("c2lnbg==");

                Assert.Same(dongle, sender);
                Assert.Equal("c2lnbg==", data);
            }
        }

        [Fact]
        public void EventWithSeveralArgumentsKeepsTheirOrder()
        {
            using (var dongle = new AxNorveRix_Dongle())
            {
                _DKSNet_DongleEvents_OnRecvTMoneyEvent received = null;
                dongle.OnRecvTMoney += (s, e) => received = e;

                // Four arguments of mixed types, checked below for both position and value.
                new AxNorveRix_DongleEventMulticaster(dongle).OnRecvTMoney("C1", "R0", "payload", 7);

                Assert.Equal(new object[] { "C1", "R0", "payload", 7 },
                    new object[] { received.commandID, received.resultCode, received.data, received.dataLength });
            }
        }

        [Fact]
        public void MethodWithoutHostedControlThrows()
        {
            using (var dongle = new AxNorveRix_Dongle())
            {
                Assert.Throws<AxHost.InvalidActiveXStateException>(() => dongle.SignComReqA1("a", "b", "c", "d"));
            }
        }
    }
}
