/*
 * Posts each settings section of dev2 and reads it back, checking that every field survives the
 * trip through the library. Tests share the device's settings with no reset between them. Each
 * test therefore posts whatever it later reads instead of relying on values left by earlier tests.
 */
using System;
using Newtonsoft.Json;
using Xunit;
using static Config.CommandClass;
using static Config.Tests.Devices;

namespace Config.Tests
{
    [Collection("devices")]
    public class SettingsTests
    {
        private readonly string token = Login();

        /// <summary>
        /// ip stays the device's own address, so posting this payload leaves ip_address at the
        /// value the overview test expects.
        /// </summary>
        private static readonly CommandNetworkPayload NetworkPayload = new CommandNetworkPayload
        {
            dhcp = "off", ip = Ip, netmask = "255.255.0.0", gateway = "127.0.0.9",
            auto_dns = "off", primary_dns = "127.0.0.53", secondary_dns = "127.0.0.54",
        };

        /// <summary>
        /// Serializing both sides with Json.NET compares every field, nested arrays included,
        /// without the payload types needing Equals; for example, audio_gain_offset -3 must read
        /// back as -3. Both calls take protocol, address, id and token in the library's order, and
        /// a post gives 0 on success.
        /// </summary>
        private void RoundTrip<T>(Func<int, string, string, string, T, int> post, Func<int, string, string, string, T> get, T payload)
        {
            Assert.Equal(0, post(Unicast, Ip, Id, token, payload));
            Assert.Equal(JsonConvert.SerializeObject(payload), JsonConvert.SerializeObject(get(Unicast, Ip, Id, token)));
        }

        [Fact]
        public void Network() => RoundTrip(postNetwork, getNetwork, NetworkPayload);

        [Fact]
        public void ServerCredentialsComeBackPlain()
        {
            // The non-ASCII password checks that such characters survive both the post and the
            // get.
            Assert.Equal(0, postServer(Unicast, Ip, Id, token, new CommandServerPayload
                { server = "127.0.0.50", server_port = 8080, server_username = "operator", server_password = "pässword" }));
            CommandServerPayload got = getServer(Unicast, Ip, Id, token);
            Assert.Equal(("127.0.0.50", 8080, "operator", "pässword"), (got.server, got.server_port, got.server_username, got.server_password));
        }

        [Fact]
        public void Audio() => RoundTrip(postAudio, getAudio, new CommandAudioPayload { audio_gain_offset = -3 });

        [Fact]
        public void IpFiltering() => RoundTrip(postFilter, getFilter, new CommandFilterPayload
            { filtering = "on", filtering_mode = "allow", filter = new[] { new ipItem { ip = "127.0.0.3" } } });

        [Fact]
        public void SipAccountCredentialsComeBackPlain()
        {
            CommandSipAccount server = new CommandSipAccount { server = "127.0.0.60", port = 5060, expire_time = 3600, alive_time = 30 };
            Assert.Equal(0, postSipAccount(Unicast, Ip, Id, token, new CommandSipAccountPayload
                { account = "1001", password = "secret", name = "Door", server = new[] { server } }));
            CommandSipAccountPayload got = getSipAccount(Unicast, Ip, Id, token);
            Assert.Equal(("1001", "secret", "Door"), (got.account, got.password, got.name));
            Assert.Equal(JsonConvert.SerializeObject(server), JsonConvert.SerializeObject(Assert.Single(got.server)));
        }

        [Fact]
        public void SipIntercom() => RoundTrip(postSipIntercom, getSipIntercom, new CommandSipIntercomPayload
            { channel = "2", gain = 4, aec = "on", answer_time = 5, ring_volume = 6, talk_volume = 7, name = "Gate", codec = new[] { "PCMU", "G722" } });

        [Fact]
        public void SipPaging() => RoundTrip(postSipPaging, getSipPaging, new CommandSipPagingPayload
            { channel = "1", gain = 2, codec = "PCMA", tone = "on" });

        [Fact]
        public void SipMonitor() => RoundTrip(postSipMonitor, getSipMonitor, new CommandSipMonitorPayload
            { volume = 8, monitor = new[] { new SipMonitorItem { address = "sip:1002@127.0.0.60" } } });

        [Fact]
        public void SipButton() => RoundTrip(postSipButton, getSipButton, new CommandSipButtonPayload
            { mode = "call", hang_up = "on", action = new[] { new SipButtonItem { mode = "call", address = "1003" } } });

        [Fact]
        public void Gpio() => RoundTrip(postGpio, getGpio, new CommandGpioPayload
            { server_ip = "127.0.0.70", server_port = 9000, mode = "input", level = "high" });

        [Fact]
        public void ControlUart() => RoundTrip(postControlUart, getControlUart, new CommandControlUartPayload
            { baudrate = 19200, parity = "even", databits = 7, interframespace = 10, localport = 4001, peerip = "127.0.0.80", peerport = 4002 });

        [Fact]
        public void DataUartKeepsItsOwnSettingsApartFromTheControlUart()
        {
            // Posting a baudrate of 4800 to the control UART first lets the final check show that
            // the data UART's post, with 115200, left it alone.
            Assert.Equal(0, postControlUart(Unicast, Ip, Id, token, new CommandControlUartPayload { baudrate = 4800 }));
            RoundTrip(postDataUart, getDataUart, new CommandDataUartPayload
            {
                baudrate = 115200, parity = "odd", databits = 8, maxframe = 512, interframespace = 20,
                localport = 5001, protocol = "tcp", workmode = "server", peerip = "127.0.0.81", peerport = 5002,
            });
            Assert.Equal(4800, getControlUart(Unicast, Ip, Id, token).baudrate);
        }

        [Fact]
        public void OverviewShowsTheNetworkAndServerSettings()
        {
            Assert.Equal(0, postNetwork(Unicast, Ip, Id, token, NetworkPayload));
            // server_port is left at its default, since the overview reports only the server
            // address.
            Assert.Equal(0, postServer(Unicast, Ip, Id, token, new CommandServerPayload
                { server = "127.0.0.51", server_username = "", server_password = "" }));
            CommandOverviewPayload got = getOverview(Unicast, Ip, Id, token);
            // Each expected value comes from the two posts above: netmask, gateway and DNS
            // addresses from NetworkPayload, and server_ip from the server post.
            Assert.Equal((Ip, "255.255.0.0", "127.0.0.9", "127.0.0.53", "127.0.0.54", "127.0.0.51"),
                (got.ip_address, got.netmask, got.gateway, got.primary_dns, got.second_dns, got.server_ip));
        }

        [Fact]
        public void ATokenThatIsNotCurrentIsRefused()
        {
            // A token that isn't the device's current one is refused: a get gives null, and a post
            // gives 1 instead of 0.
            Assert.Null(getNetwork(Unicast, Ip, Id, "stale"));
            Assert.Equal(1, postNetwork(Unicast, Ip, Id, "stale", NetworkPayload));
        }
    }
}
