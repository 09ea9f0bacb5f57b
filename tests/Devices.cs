using System;
using Config.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Config.Tests
{
    // The device stand-ins of the "devices" collection: two on the library's port, one on another.
    public sealed class Devices : IDisposable
    {
        public const string Ip = "127.0.0.2", Id = "dev2";
        public const int Unicast = CommandClass.PROTOCAL_UNICAST;

        private readonly Device[] devices =
        {
            new Device(Ip, Id), new Device("127.0.0.3", "dev3"), new Device("127.0.0.4", "dev4", 65277),
        };

        public void Dispose()
        {
            foreach (Device device in devices)
                device.Dispose();
        }

        public static string Login(string username = Device.FactoryUsername, string password = Device.FactoryPassword)
        {
            // Scanning first gives the device a new session, which the login must use, so the scan
            // has to come right before it. A wrong username or password gives null instead of a
            // token.
            return CommandClass.login(Unicast, Ip, Id, CommandClass.scan_unicast(Ip).session, username, password);
        }
    }

    [CollectionDefinition("devices")]
    public class DevicesCollection : ICollectionFixture<Devices> { }
}
