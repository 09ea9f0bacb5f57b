// Stand-in for one intercom/paging device, not the device itself: it answers the library's JSON
// commands over UDP from settings that it keeps in memory, so that the library's calls can run.
// Start: dotnet run --project stubs/Device -- <address> <id> [port]
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Config.Stubs
{
    /// <summary>
    /// Two background threads each read datagrams from one of two sockets on the same port: one
    /// socket is bound to the given address, and the other to any address and joined to a multicast
    /// group. Both threads pass each request to Answer under a lock on the instance, and replies
    /// always leave through the address-bound socket. A scan issues a session, and a login must
    /// then send the lowercase hex MD5 of session@username@password to receive a token. Every
    /// command except scan, login and the two restore_key commands requires that token. Requests
    /// whose id names another device, and requests that fail to parse, get no reply.
    /// </summary>
    public sealed class Device : IDisposable
    {
        public const string FactoryUsername = "admin";
        public const string FactoryPassword = "admin";
        private const string Factory = """
            {
              "network": { "dhcp": "off", "ip": "", "netmask": "255.0.0.0", "gateway": "127.0.0.1",
                           "auto_dns": "off", "primary_dns": "", "secondary_dns": "" },
              "server": { "server": "", "server_port": 0, "server_username": "", "server_password": "" },
              "audio": { "audio_gain_offset": 0 },
              "ipfiltering": { "filtering": "off", "filtering_mode": "", "filter": [] },
              "sip-account": { "account": "", "password": "", "name": "", "server": [] },
              "sip-intercom": { "channel": "", "gain": 0, "aec": "off", "answer_time": 0, "ring_volume": 0,
                                "talk_volume": 0, "name": "", "codec": [] },
              "sip-paging": { "channel": "", "gain": 0, "codec": "", "tone": "off" },
              "sip-monitor": { "volume": 0, "monitor": [] },
              "sip-button": { "mode": "", "hang_up": "off", "action": [] },
              "gpio": { "server_ip": "", "server_port": 0, "mode": "", "level": "" },
              "control-uart": { "baudrate": 9600, "parity": "none", "databits": 8, "interframespace": 0,
                                "localport": 0, "peerip": "", "peerport": 0 },
              "data-uart": { "baudrate": 9600, "parity": "none", "databits": 8, "maxframe": 0, "interframespace": 0,
                             "localport": 0, "protocol": "", "workmode": "", "peerip": "", "peerport": 0 }
            }
            """;

        private readonly string address, id;
        private readonly UdpClient unicast, shared;
        private JsonObject settings;
        private string username = FactoryUsername, password = FactoryPassword;
        private string session, token, restoreKey;
        private string status = "idle";
        private JsonNode remotes = new JsonArray();
        private DateTime since = DateTime.Now;

        public Device(string address, string id, int port = 65276)
        {
            this.address = address;
            this.id = id;
            settings = FactorySettings();
            unicast = Bind(IPAddress.Parse(address), port);
            shared = Bind(IPAddress.Any, port);
            shared.JoinMulticastGroup(IPAddress.Parse("224.100.1.0"), IPAddress.Loopback);
            new Thread(() => Serve(unicast)) { IsBackground = true }.Start();
            new Thread(() => Serve(shared)) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 2 ? int.Parse(args[2]) : 65276;
            using (new Device(args[0], args[1], port))
            {
                Console.WriteLine($"device {args[1]} on {args[0]}:{port}, login {FactoryUsername}/{FactoryPassword}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            unicast.Close();
            shared.Close();
        }

        private static UdpClient Bind(IPAddress address, int port)
        {
            UdpClient udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(address, port));
            return udp;
        }

        private JsonObject FactorySettings()
        {
            JsonObject factory = JsonNode.Parse(Factory).AsObject();
            factory["network"]["ip"] = address;
            return factory;
        }

        private void Serve(UdpClient udp)
        {
            IPEndPoint sender = null;
            try
            {
                while (true)
                {
                    byte[] request = udp.Receive(ref sender);
                    JsonObject reply;
                    try
                    {
                        lock (this)
                            reply = Answer(JsonNode.Parse(request).AsObject());
                    }
                    catch (Exception)
                    {
                        continue; // not a command that it understands
                    }
                    if (reply == null)
                        continue;
                    byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
                    unicast.Send(bytes, bytes.Length, sender);
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }

        private static string Random() => Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();

        private static string Base64(JsonNode node) => Encoding.UTF8.GetString(Convert.FromBase64String((string)node ?? ""));

        private JsonObject Answer(JsonObject request)
        {
            string command = (string)request["command"], named = (string)request["id"];
            JsonNode payload = request["payload"];
            if (named != null && named != id)
                return null;
            JsonObject reply = new JsonObject { ["ack"] = command, ["result"] = 200 };
            bool open = command is "scan" or "login" or "get restore_key" or "post restore_key";
            if (!open && (token == null || (string)request["token"] != token))
                return Fail(reply, 401);
            JsonObject network = settings["network"].AsObject();
            switch (command)
            {
                case "scan":
                    session = Random();
                    reply["session"] = session;
                    reply["payload"] = new JsonObject
                    {
                        ["ip"] = address, ["netmask"] = (string)network["netmask"], ["gateway"] = (string)network["gateway"],
                        ["type"] = "intercom", ["version"] = "1.0.0", ["id"] = id,
                    };
                    break;
                case "login":
                    byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(session + "@" + username + "@" + password));
                    if (session == null || (string)request["authentication"] != Convert.ToHexString(hash).ToLowerInvariant())
                        return Fail(reply, 401);
                    token = Random();
                    reply["payload"] = new JsonObject { ["token"] = token };
                    break;
                case "logout":
                case "reset":
                    token = null;
                    break;
                case "restore":
                case "default":
                    settings = FactorySettings();
                    break;
                case "diskformat":
                    break;
                case "test":
                    reply["payload"] = new JsonObject { ["echo"] = named };
                    break;
                case "maintain":
                    if (Base64(payload["username"]) != username || Base64(payload["password"]) != password)
                        return Fail(reply, 401);
                    username = Base64(payload["new_username"]);
                    password = Base64(payload["new_password"]);
                    break;
                case "get restore_key":
                    restoreKey = Random();
                    reply["payload"] = new JsonObject { ["key"] = restoreKey };
                    break;
                case "post restore_key":
                    if (restoreKey == null || (string)payload?["key"] != restoreKey)
                        return Fail(reply, 401);
                    username = FactoryUsername;
                    password = FactoryPassword;
                    break;
                case "get overview":
                    reply["payload"] = new JsonObject
                    {
                        ["device_type"] = "intercom", ["hardware_version"] = "1.0", ["software_version"] = "1.0.0",
                        ["serial_number"] = "SN-" + id, ["ip_address"] = (string)network["ip"],
                        ["netmask"] = (string)network["netmask"], ["gateway"] = (string)network["gateway"],
                        ["primary_dns"] = (string)network["primary_dns"], ["second_dns"] = (string)network["secondary_dns"],
                        ["server_ip"] = (string)settings["server"]["server"],
                    };
                    break;
                case "query status":
                    reply["payload"] = new JsonObject
                    {
                        ["status"] = status, ["remotes"] = remotes.DeepClone(), ["time"] = since.ToString("yyyy-MM-dd HH:mm:ss"),
                    };
                    break;
                case "call":
                case "paging start":
                    SetStatus(command == "call" ? "calling" : "paging", payload?["remotes"] ?? new JsonArray());
                    break;
                case "answer":
                    SetStatus("talking", remotes);
                    break;
                case "hang up":
                case "paging stop":
                    SetStatus("idle", new JsonArray());
                    break;
                default:
                    string section = command?.Substring(command.IndexOf(' ') + 1);
                    if (command == "get " + section && settings.ContainsKey(section))
                        reply["payload"] = settings[section].DeepClone();
                    else if (command == "post " + section && settings.ContainsKey(section) && payload is JsonObject)
                        settings[section] = payload.DeepClone();
                    else
                        return Fail(reply, 400);
                    break;
            }
            return reply;
        }

        private static JsonObject Fail(JsonObject reply, int result)
        {
            reply["result"] = result;
            return reply;
        }

        private void SetStatus(string newStatus, JsonNode newRemotes)
        {
            status = newStatus;
            remotes = newRemotes.DeepClone();
            since = DateTime.Now;
        }
    }
}
