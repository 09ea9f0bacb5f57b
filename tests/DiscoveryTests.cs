using System.Linq;
using System.Net.Sockets;
using System.Text;
using Xunit;
using static Config.Tests.Devices;

namespace Config.Tests
{
    public class NoDeviceTests
    {
        [Fact]
        public void UnicastExchangeWithNoDeviceThrows()
        {
            byte[] scan = Encoding.UTF8.GetBytes("{\"command\":\"scan\"}");
            // With nothing answering on that address, the raw exchange throws a SocketException,
            // while scan_unicast below gives null for the same case.
            Assert.ThrowsAny<SocketException>(() => CommandClass.CommandSendRecv(Unicast, Ip, scan));
        }

        [Fact]
        public void ScanOfAnAddressWithNoDeviceGivesNull()
        {
            Assert.Null(CommandClass.scan_unicast(Ip));
        }
    }

    [Collection("devices")]
    public class DiscoveryTests
    {
        private static readonly byte[] Scan = Encoding.UTF8.GetBytes("{\"command\":\"scan\"}");

        [Fact]
        public void SetPortReachesADeviceOnThatPort()
        {
            CommandClass.setPort(65277);
            try
            {
                Assert.Equal("dev4", CommandClass.scan_unicast("127.0.0.4").payload.id);
            }
            finally
            {
                // The port setting applies to every later library call, so it must go back to
                // 65276 even when the assertion fails. Otherwise later tests would miss dev2 and
                // dev3.
                CommandClass.setPort(65276);
            }
        }

        [Fact]
        public void UnicastExchangeGetsTheDevicesReply()
        {
            string reply = Encoding.UTF8.GetString(CommandClass.CommandSendRecv(Unicast, Ip, Scan));
            Assert.Contains("\"id\":\"dev2\"", reply);
        }

        [Fact]
        public void MulticastExchangeAnswersUntilUnbound()
        {
            CommandClass.MulticastBand();
            Assert.Contains("\"ack\":\"scan\"", Encoding.UTF8.GetString(CommandClass.CommandSendRecv(CommandClass.PROTOCAL_MULTICAST, null, Scan)));
            CommandClass.MulticastUnBand();
            // Once unbound, the same multicast exchange gives null rather than throwing.
            Assert.Null(CommandClass.CommandSendRecv(CommandClass.PROTOCAL_MULTICAST, null, Scan));
        }

        [Fact]
        public void ScanUnicastFindsTheDevice()
        {
            CommandClass.CommandScanAck ack = CommandClass.scan_unicast(Ip);
            Assert.Equal(200, ack.result);
            Assert.Equal(Ip, ack.payload.ip);
            Assert.Equal(Id, ack.payload.id);
            Assert.NotNull(ack.session);
        }

        [Fact]
        public void ScanBroadcastFindsEveryDeviceOrTheOneNamed()
        {
            Assert.Equal(new[] { "dev2", "dev3" }, CommandClass.scan_broadcast(null).Select(d => d.payload.id).OrderBy(i => i));
            Assert.Equal("dev3", Assert.Single(CommandClass.scan_broadcast("dev3")).payload.id);
        }

        [Fact]
        public void LoginGivesATokenOnlyForTheRightPassword()
        {
            Assert.NotNull(Login());
            Assert.Null(Login(password: "wrong"));
        }

        [Fact]
        public void LogoutDropsTheToken()
        {
            string token = Login();
            Assert.True(CommandClass.logout(Unicast, Ip, Id, token));
            // The first logout clears the device's token, so the same token is refused the second
            // time.
            Assert.False(CommandClass.logout(Unicast, Ip, Id, token));
        }
    }
}
