/*
 * Configures networked devices through the native sr_setupd.dll library, plus a plain UDP
 * send-and-receive helper. Each command method builds a small request object and serializes it to
 * JSON with Newtonsoft.Json. It hands the device address, device id and JSON text to the native
 * sr_command export as unmanaged ANSI strings, then reads the JSON reply and treats a result of
 * 200 as success. A usual sequence is scan_unicast or scan_broadcast to find devices, then login
 * to get a token, then the get/post methods with that token, then logout. The only shared state is
 * the static multicast socket, which MulticastBand opens and MulticastUnBand releases.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Runtime.InteropServices;  

namespace Config
{
    public class CommandClass
    {
        /// <summary>
        /// UDP port for both the unicast endpoint and the multicast endpoint in CommandSendRecv.
        /// Being a const, it cannot be changed at run time, and setPort affects only the port
        /// handed to the native library, not this value.
        /// </summary>
        private const int DEVICE_CFG_PORT = 65276;
        /// <summary>
        /// Group address joined by MulticastBand, left by MulticastUnBand and used as the
        /// destination of multicast sends. It is parsed with IPAddress.Parse each time it is needed
        /// rather than cached as an IPAddress.
        /// </summary>
        private const string MULTICAST_ADDRESS = "224.100.1.0";
        private const string BROADCAST_ADDRESS = "255.255.255.255";
        /// <summary>
        /// Values for the mode argument of CommandSendRecv. Any other number makes that method
        /// return null without opening a socket or sending anything.
        /// </summary>
        public const int PROTOCAL_MULTICAST = 1;
        public const int PROTOCAL_UNICAST = 2;
        /// <summary>
        /// Shared multicast state for the whole process, since both fields are static. Both stay
        /// null until MulticastBand runs, and multicast_udp returns to null after MulticastUnBand.
        /// CommandSendRecv checks exactly that null before using the multicast path.
        /// </summary>
        private static IPEndPoint multicast_ep;
        private static UdpClient multicast_udp;

        private const bool USE_DLL = true;
        /// <summary>
        /// Must stay a const because DllImport attribute arguments have to be compile-time
        /// constants. Every extern below is bound to this library by name when it is first called,
        /// so a missing DLL surfaces as DllNotFoundException at the first native call, not at
        /// startup.
        /// </summary>
        private const string DLL_NAME = "sr_setupd.dll";

        /// <summary>
        /// Native scan. It takes an optional ANSI ip pointer, an optional ANSI id pointer and a
        /// timeout value, and returns a pointer to ANSI JSON text or zero. scan_unicast passes only
        /// the ip; scan_broadcast passes only the id, or neither when the id is null.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "sr_scan")]  
        private static extern IntPtr _scan(IntPtr ip, IntPtr id, int timeout); 

        /// <summary>
        /// Native request/response call behind every command method: device ip, device id and the
        /// serialized JSON command go in as ANSI pointers, and the reply comes back as a pointer to
        /// ANSI JSON text. Marshal.PtrToStringAnsi turns a zero pointer into null.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "sr_command")]  
        private static extern IntPtr _sr_command(IntPtr ip, IntPtr id, IntPtr jsoncmd); 

        /// <summary>
        /// Sets the port used inside the native library; the pointer it returns is discarded by
        /// setPort.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "sr_setPort")]  
        private static extern IntPtr _sr_setPort(int port); 

        public static void setPort(int port)
        {
            // Forwards the port only to the native library, so the native command and scan calls
            // may use a different port from CommandSendRecv, which always uses DEVICE_CFG_PORT.
            _sr_setPort(port);
        }

        public static void MulticastBand()
        {
            // The destination endpoint is built once here and reused for every multicast send
            // until the next MulticastBand call replaces it.
            multicast_ep = new IPEndPoint(IPAddress.Parse(MULTICAST_ADDRESS), DEVICE_CFG_PORT);
            multicast_udp = new UdpClient();
            // Joining the group lets the socket receive datagrams addressed to the group, which is
            // where multicast replies can arrive. MulticastBand must run before any multicast
            // CommandSendRecv; otherwise that call returns null.
            multicast_udp.JoinMulticastGroup(IPAddress.Parse(MULTICAST_ADDRESS));
        }

        public static void MulticastUnBand()
        {
            // When the socket was never opened or was already released, the method does nothing,
            // so calling it twice in a row has no further effect.
            if (multicast_udp != null)  
            {  
                // The group is left before Close because DropMulticastGroup needs a live socket;
                // after Close it would throw ObjectDisposedException.
                multicast_udp.DropMulticastGroup(IPAddress.Parse(MULTICAST_ADDRESS));  
                multicast_udp.Close();
                // Clearing the field makes the multicast branch of CommandSendRecv return null
                // instead of touching a closed client, and lets a later MulticastBand open a fresh
                // socket.
                multicast_udp = null; 
            }  
        }


        // mode 1:MULTICAST mode 2:UNICAST
        public static byte[] CommandSendRecv(int mode, string devip, byte[] sbuf)
        {
            // Sends one datagram and waits for one reply. Unicast uses a throwaway socket aimed at
            // devip; multicast reuses the shared socket. Both wait up to 2000 ms. A timeout raises
            // SocketException from Receive, which the catch blocks pass on, so a silent device
            // shows up as an exception rather than as null.
            if (mode == PROTOCAL_UNICAST)
            {
                IPEndPoint ep;
                using UdpClient udp = new UdpClient();
                // IPAddress.Parse requires a literal address: a host name or malformed text throws
                // FormatException before anything is sent.
                ep = new IPEndPoint(IPAddress.Parse(devip), DEVICE_CFG_PORT);
                udp.Send(sbuf, sbuf.Length, ep);
                // Set after Send but before Receive, which is the only call it governs; with 2000
                // ms, no reply means a SocketException after about two seconds.
                udp.Client.ReceiveTimeout = 2000;
                byte[] ret = null;
                try
                {
                    // Receive overwrites ep with the endpoint of whichever host answered first;
                    // the datagram is returned without checking that it came from devip.
                    ret = udp.Receive(ref ep);
                    // A zero-length datagram is not returned; it falls through to null, so unicast
                    // callers never see an empty array.
                    if (ret != null && ret.Length != 0)
                    {
                        return ret;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return null;
            }
            else if (mode == PROTOCAL_MULTICAST)
            {
                // Without a prior MulticastBand, or after MulticastUnBand, the shared client is
                // null and the call returns null without sending.
                if (multicast_udp == null)
                    return null;

                multicast_udp.Send(sbuf, sbuf.Length, multicast_ep);
                byte[] ret = null;
                try
                {
                    // Any address and port 0 accept the first reply from any responder; Receive
                    // replaces ep with the sender's endpoint, which is then dropped, so the caller
                    // cannot tell which device answered.
                    IPEndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                    multicast_udp.Client.ReceiveTimeout = 2000;
                    ret = multicast_udp.Receive(ref ep);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                // Unlike the unicast branch, a zero-length datagram comes back here as an empty
                // array rather than null, because Receive never returns null.
                return ret;
            }

            // Reached only when mode matches neither PROTOCAL_UNICAST nor PROTOCAL_MULTICAST.
            return null;
        }

        /// <summary>
        /// One entry of the ip filter list. It serializes as an object with a single ip key, so the
        /// filter goes over the wire as an array of such objects rather than an array of plain
        /// strings.
        /// </summary>
        public class ipItem  
        {  
            public string ip;  
        }  

        public class CommandScan   
        {  
            public string command;  
        }  

        /// <summary>
        /// Device details carried inside a scan reply. Json.NET fills public fields whose names
        /// match the JSON keys, case-insensitively on read, so renaming a field leaves it null
        /// without any error.
        /// </summary>
        public class CommandScanPayload
        {
            public string ip;
            public string netmask;
            public string gateway;
            public string type;
            public string version;
            public string id;
        }  

        /// <summary>
        /// One scan reply: scan_unicast decodes a single object of this shape, and scan_broadcast
        /// receives an array of them inside CommansDeviceLists.items.
        /// </summary>
        public class CommandScanAck
        {
            public string ack;
            public string session;
            public int result;
            public CommandScanPayload payload;
        }  

        /// <summary>
        /// Wrapper matching the broadcast scan reply, whose JSON must hold an items array for
        /// scan_broadcast to iterate.
        /// </summary>
        public class CommansDeviceLists
        {
            public CommandScanAck[] items;
        }



		public static CommandScanAck scan_unicast(string ip)
        {
            // The ip string is copied to unmanaged ANSI memory for the native call and freed as
            // soon as the call returns, so the native side must not keep the pointer. The reply
            // pointer is only read, never freed here.
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pdata = _scan(pIp, IntPtr.Zero, 1000); 
            Marshal.FreeHGlobal(pIp);
            // PtrToStringAnsi copies the reply into a managed string and yields null for a zero
            // pointer, which is how an unanswered scan reaches the null check and the method's
            // null result.
            string data = Marshal.PtrToStringAnsi(pdata);
            if (data != null)
            {
                // A reply that is literally JSON null also produces null here, while text that is
                // not valid JSON makes Json.NET throw to the caller.
                CommandScanAck obj = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandScanAck>(data);
                return obj; 
            }
            return null;
        }

        public static List<CommandScanAck> scan_broadcast(string id)
        {
            // The list starts empty and is always returned, so a zero reply pointer or a reply
            // with no devices gives an empty list, never null.
            List<CommandScanAck> ls = new List<CommandScanAck>();
            IntPtr pdata;
            if (id != null)
            {
                IntPtr pid = Marshal.StringToHGlobalAnsi(id);
                // Only the id pointer is set; the ip argument stays zero, which is what separates
                // this call from scan_unicast. The id memory is released right after the call
                // returns.
                pdata = _scan(IntPtr.Zero, pid, 1000); 
                Marshal.FreeHGlobal(pid);
            }
            else
            {
                // With no id both pointers are zero, leaving the native scan unrestricted by
                // address or id.
                pdata = _scan(IntPtr.Zero, IntPtr.Zero, 1000); 
            }
            string data = Marshal.PtrToStringAnsi(pdata);
            if (data != null)
            {
                CommansDeviceLists obj = Newtonsoft.Json.JsonConvert.DeserializeObject<CommansDeviceLists>(data);
                // The reply must contain an items array: when the key is missing, obj.items is
                // null and the loop throws NullReferenceException. Items are added in the order
                // the reply lists them.
                foreach (CommandScanAck item in obj.items)
                {
                     ls.Add(item);
                }
            }             
            return ls; 
        }



        /// <summary>
        /// Generic request carrying only command, id and token. The gpio, uart, hang-up and
        /// paging-stop calls reuse it because they need no payload.
        /// </summary>
        public class Command
        {
            public string command;
            public string id;
            public string token;
        }

        /// <summary>
        /// Minimal reply used by call, answer, hang-up and the paging commands; only result is
        /// inspected, and only 200 counts as success.
        /// </summary>
        public class CommandAck
        {
            public string command;
            public int result;
        }

        /// <summary>
        /// Login request: session is the caller-supplied value that also enters the hash, and
        /// authentication carries the MD5 hex digest built in login. There is no token field yet,
        /// since the token is what login obtains.
        /// </summary>
        public class CommandLogin   
        {  
            public string command;  
            public string id;  
            public string session;  
            public string authentication;  
        }  

        public class CommandLoginPayload
        {
            public string token;
        }  

        public class CommandLoginAck
        {
            public string ack;
            public int result;
            public CommandLoginPayload payload;
        }

		
        public static string login(int mode, string ip, string id, string session, string username, string password)
        {
            // The proof sent to the device is an MD5 of session, username and password joined with
            // "@" and encoded with Encoding.Default, so the password itself never appears in the
            // JSON. For session "s1", user "admin" and password "pw", the hashed text is
            // "s1@admin@pw".
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] sbuf = Encoding.Default.GetBytes(session + "@" + username + "@" + password);
            byte[] ret = md5.ComputeHash(sbuf);
            string authstr = null;
            // Each of the 16 hash bytes becomes two lower-case hex digits, giving a 32-character
            // string. authstr starts as null, but C# concatenation treats null as empty, so the
            // first byte contributes just its two digits.
            for (int i = 0; i < ret.Length; i++)  
            {  
                authstr += ret[i].ToString("x2"); 
            }
            CommandLogin cmd = new CommandLogin();
            cmd.command = "login";
            cmd.id = id;
            cmd.session = session;
            cmd.authentication = authstr;
            // Default Json.NET settings write null fields as JSON null rather than omitting them,
            // so an unset id still appears as "id":null.
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            // The native export takes raw pointers, so each string is copied into unmanaged memory
            // with the system ANSI code page; characters that code page cannot represent are
            // altered during this copy.
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            // The reply is copied into a managed string before the three argument buffers are
            // freed, so the freeing order does not affect the reply text.
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandLoginAck loginAck = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandLoginAck>(str1);
                if (loginAck != null)
                {
                    // Only result 200 yields the token; any other result, a zero reply pointer or
                    // a JSON null reply gives null. A 200 reply must include a payload, because
                    // payload.token is read without a check.
                    if (loginAck.result == 200)
                        return loginAck.payload.token;
                }
            }

            return null;
        }
        
        public class CommandLogout   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        public class CommandLogoutAck
        {
            public string ack;
            public int result;
        }
		
        public static bool logout(int mode, string ip, string id, string token)
        {
            // Ends the session named by token. The result is reduced to true only for 200; no
            // reply text, a JSON null reply or any other result gives false.
            CommandLogout cmd = new CommandLogout();
            cmd.command = "logout";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
		    string str1; 
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandLogoutAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandLogoutAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return true;
                }
            }

            return false;
        }
        
#region " network "
        public class CommandGetNetwork   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        
        /// <summary>
        /// Network settings shared by get and post: getNetwork returns this object as the device
        /// sent it, and postNetwork sends one back as given, so a caller can read, edit and post
        /// the same instance. Every value, including dhcp and auto_dns, travels as a JSON string.
        /// </summary>
        public class CommandNetworkPayload
        {
		    public string dhcp;
            public string ip;
            public string netmask;
            public string gateway;
		    public string auto_dns;
            public string primary_dns;
            public string secondary_dns;
        }  
		
        public class CommandGetNetworkAck
        {
            public string ack;
            public int result;
            public CommandNetworkPayload payload;
        }  
		
        public static CommandNetworkPayload getNetwork(int mode, string ip, string id, string token)
        {
            // The command text "get network" is what selects this request on the device. The
            // deserialized payload is returned only when result is 200; otherwise the method
            // returns null.
            CommandGetNetwork cmd = new CommandGetNetwork();
            cmd.command = "get network";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetNetworkAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetNetworkAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }

            return null;
        }
		
        public class CommandPostNetwork   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandNetworkPayload payload;  
        }  
		
        public static int postNetwork(int mode, string ip, string id, string token, CommandNetworkPayload payload)
        {
            // The caller's payload is attached by reference and serialized as it stands, so its
            // fields are sent exactly as the caller set them and the object itself is not
            // modified.
            CommandPostNetwork cmd = new CommandPostNetwork();
            cmd.command = "post network";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            
            string str2;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str);
				
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
				
            str2 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str2 != null)
            {
                // The reply is parsed with the get-network ack class, but only result is read; any
                // payload the device returns for a post is ignored.
                CommandGetNetworkAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetNetworkAck>(str2);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }

            // 1 covers every failure: no reply text, a JSON null reply, or a result other than
            // 200. 0 means the device accepted the settings.
            return 1;
        }
        #endregion

        

        #region " server "
        public class CommandGetServer   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// server_username and server_password hold plain text on the caller's side and base64 text
        /// on the wire: getServer decodes them after receiving, and postServer encodes them in a
        /// copy before sending.
        /// </summary>
        public class CommandServerPayload
        {
            public string server;
            public int server_port;
            public string server_username;
            public string server_password;
        }  
		
        public class CommandGetServerAck
        {
            public string ack;
            public int result;
            public CommandServerPayload payload;
        }  
		
        public static CommandServerPayload getServer(int mode, string ip, string id, string token)
        {
            // Same request/response pattern as getNetwork with the command text "get server"; the
            // extra step is decoding the two credential fields before the payload is returned.
            CommandGetServer cmd = new CommandGetServer();
            cmd.command = "get server";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetServerAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetServerAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                    {
                        // Both credentials arrive base64-encoded and are turned back into text
                        // with Encoding.Default, the same encoding postServer uses, so "YWRtaW4="
                        // comes back as "admin". A value that is not valid base64 throws
                        // FormatException, and a missing field throws because FromBase64String
                        // rejects null.
                        byte[] byteSU = Convert.FromBase64String(ack.payload.server_username);
                        ack.payload.server_username = Encoding.Default.GetString(byteSU);
                        byte[] byteSP = Convert.FromBase64String(ack.payload.server_password);
                        ack.payload.server_password = Encoding.Default.GetString(byteSP);
                        return ack.payload;
                    }
                }
            }

            return null;
        }
		
        public class CommandPostServer   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandServerPayload payload;  
        }
		
        public static int postServer(int mode, string ip, string id, string token, CommandServerPayload payload)
        {
            // The JSON round trip makes a deep copy, so the base64 encoding below changes only the
            // copy. The caller's object keeps plain text and can be edited and posted again. The
            // payload and both credential fields must be non-null, since GetBytes rejects null.
            payload = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandServerPayload>(Newtonsoft.Json.JsonConvert.SerializeObject(payload));
            // Example: "admin" becomes the bytes 61 64 6D 69 6E and then "YWRtaW4="; the password
            // goes through the same two steps.
            byte[] byteSU = System.Text.Encoding.Default.GetBytes(payload.server_username);
            payload.server_username = Convert.ToBase64String(byteSU);
            byte[] byteSP = System.Text.Encoding.Default.GetBytes(payload.server_password);
            payload.server_password = Convert.ToBase64String(byteSP);

            CommandPostServer cmd = new CommandPostServer();
            cmd.command = "post server";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                // Only result decides the return value: 0 for 200, and 1 for anything else or no
                // reply.
                CommandGetServerAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetServerAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion





        #region " audio "
        public class CommandGetAudio   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// A single integer offset, sent as a JSON number. getAudio returns it as received and
        /// postAudio sends it back unchanged, with no range check on this side.
        /// </summary>
        public class CommandAudioPayload
        {
            public int audio_gain_offset;
        }  
		
        public class CommandGetAudioAck
        {
            public string ack;
            public int result;
            public CommandAudioPayload payload;
        }  
		
        public static CommandAudioPayload getAudio(int mode, string ip, string id, string token)
        {
            // Request with command "get audio"; the payload is returned only on result 200,
            // otherwise null.
            CommandGetAudio cmd = new CommandGetAudio();
            cmd.command = "get audio";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetAudioAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetAudioAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                    {
                        return ack.payload;
                    }
                }
            }
            return null;
        }
		
        public class CommandPostAudio   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandAudioPayload payload;  
        }
		
        public static int postAudio(int mode, string ip, string id, string token, CommandAudioPayload payload)
        {
            // The payload goes out as given; a null payload is sent as "payload":null rather than
            // being rejected here.
            CommandPostAudio cmd = new CommandPostAudio();
            cmd.command = "post audio";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetAudioAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetAudioAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion



        #region " ip filter "
        public class CommandGetFilter   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// filtering and filtering_mode are plain strings whose accepted values are up to the
        /// device. filter is serialized as an array of {ip} objects, and a null array is sent as
        /// JSON null.
        /// </summary>
        public class CommandFilterPayload
        {
            public string filtering;
            public string filtering_mode;
            public ipItem[] filter;
        }  
		
        public class CommandGetFilterAck
        {
            public string ack;
            public int result;
            public CommandFilterPayload payload;
        }  
		
        public static CommandFilterPayload getFilter(int mode, string ip, string id, string token)
        {
            CommandGetFilter cmd = new CommandGetFilter();
            // The command text is "get ipfiltering", which must match the device's keyword even
            // though the rest of the code calls this the filter.
            cmd.command = "get ipfiltering";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetFilterAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetFilterAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                    {
                        return ack.payload;
                    }
                }
            }
            return null;
        }
		
        public class CommandPostFilter   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandFilterPayload payload;  
        }
		
        public static int postFilter(int mode, string ip, string id, string token, CommandFilterPayload payload)
        {
            CommandPostFilter cmd = new CommandPostFilter();
            // Posts the whole filter payload, mode strings and ip list together, so the posted
            // list replaces what the caller read with getFilter rather than adding to it on this
            // side.
            cmd.command = "post ipfiltering";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetFilterAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetFilterAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion




#region " sip-account "
        public class CommandGetSipAccount   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// One SIP server entry; port, expire_time and alive_time are passed through as integers
        /// without any checking here.
        /// </summary>
        public class CommandSipAccount
        {
            public string server;
            public int port;
            public int expire_time;
            public int alive_time;
        }  

        /// <summary>
        /// result here is a string, unlike the integer result of the ack that wraps it. account and
        /// password are base64 on the wire and plain text after getSipAccount decodes them.
        /// </summary>
        public class CommandSipAccountPayload
        {
            public string result;
            public string account;
            public string password;
            public string name;
            public CommandSipAccount[] server;
        }  
		
        public class CommandGetSipAccountAck
        {
            public string ack;
            public int result;
            public CommandSipAccountPayload payload;
        }  
		
        public static CommandSipAccountPayload getSipAccount(int mode, string ip, string id, string token)
        {
            CommandGetSipAccount cmd = new CommandGetSipAccount();
            // Request with command "get sip-account"; only a 200 reply reaches the decoding step
            // below.
            cmd.command = "get sip-account";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipAccountAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipAccountAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                    {
                        // Same decoding as getServer: account and password are base64-decoded and
                        // read back with Encoding.Default, while name and the server list are
                        // returned as received.
                        byte[] byteA = Convert.FromBase64String(ack.payload.account);
                        ack.payload.account = Encoding.Default.GetString(byteA);
                        byte[] byteP = Convert.FromBase64String(ack.payload.password);
                        ack.payload.password = Encoding.Default.GetString(byteP);
                        return ack.payload;
                    }
                }
            }
            return null;
        }
		
        public class CommandPostSipAccount   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandSipAccountPayload payload;  
        }
		
        public static int postSipAccount(int mode, string ip, string id, string token, CommandSipAccountPayload payload)
        {
            // Deep copy through JSON, so only the copy is base64-encoded and the caller's payload,
            // including its server array, keeps its plain values.
            payload = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandSipAccountPayload>(Newtonsoft.Json.JsonConvert.SerializeObject(payload));
            // account and password must both be non-null, since Encoding.GetBytes throws
            // ArgumentNullException on null.
            byte[] byteA = System.Text.Encoding.Default.GetBytes(payload.account);
            payload.account = Convert.ToBase64String(byteA);
            byte[] byteP = System.Text.Encoding.Default.GetBytes(payload.password);
            payload.password = Convert.ToBase64String(byteP);

            CommandPostSipAccount cmd = new CommandPostSipAccount();
            cmd.command = "post sip-account";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipAccountAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipAccountAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion



#region " sip-intercom "
        public class CommandGetSipIntercom   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// Intercom settings: codec is an array of strings here, whereas the paging payload carries
        /// a single codec string. The integer volumes, gain and answer_time are passed through
        /// without range checks.
        /// </summary>
        public class CommandSipIntercomPayload
        {
            public int result;
            public string channel;
            public int gain;
            public string aec;
            public int answer_time;
            public int ring_volume; 
            public int talk_volume;
            public string name;
            public string[] codec;
        }  
		
        public class CommandGetSipIntercomAck
        {
            public string ack;
            public int result;
            public CommandSipIntercomPayload payload;
        }  
		
        public static CommandSipIntercomPayload getSipIntercom(int mode, string ip, string id, string token)
        {
            // Request with command "get sip-intercom"; returns the payload for a 200 result and
            // null for any other outcome.
            CommandGetSipIntercom cmd = new CommandGetSipIntercom();
            cmd.command = "get sip-intercom";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipIntercomAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipIntercomAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200) 
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostSipIntercom   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandSipIntercomPayload payload;  
        }
		
        public static int postSipIntercom(int mode, string ip, string id, string token, CommandSipIntercomPayload payload)
        {
            // Attaches the caller's intercom payload as given; the device's reply is judged by
            // result alone.
            CommandPostSipIntercom cmd = new CommandPostSipIntercom();
            cmd.command = "post sip-intercom";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipIntercomAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipIntercomAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion

#region " sip-paging "
        public class CommandGetSipPaging   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// Paging settings with one codec string and a tone string; gain is the only integer
        /// setting besides the embedded result.
        /// </summary>
        public class CommandSipPagingPayload
        {
            public int result;
            public string channel;
            public int gain;
            public string codec;
            public string tone;
        }  
		
        public class CommandGetSipPagingAck
        {
            public string ack;
            public int result;
            public CommandSipPagingPayload payload;
        }  
		
        public static CommandSipPagingPayload getSipPaging(int mode, string ip, string id, string token)
        {
            // Command "get sip-paging"; a 200 reply returns the payload object directly, without
            // any decoding step.
            CommandGetSipPaging cmd = new CommandGetSipPaging();
            cmd.command = "get sip-paging";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipPagingAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipPagingAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200) 
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostSipPaging   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandSipPagingPayload payload;  
        }
		
        public static int postSipPaging(int mode, string ip, string id, string token, CommandSipPagingPayload payload)
        {
            // Sends the paging payload unchanged and maps result 200 to 0, everything else to 1.
            CommandPostSipPaging cmd = new CommandPostSipPaging();
            cmd.command = "post sip-paging";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipPagingAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipPagingAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion




#region " sip-monitor "
        public class CommandGetSipMonitor   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// One monitored address; the monitor list serializes as an array of objects with an
        /// address key.
        /// </summary>
        public class SipMonitorItem
        {
            public string address;
        }  

        /// <summary>
        /// volume is a plain integer and monitor an array of SipMonitorItem, sent as JSON null when
        /// the array is null.
        /// </summary>
        public class CommandSipMonitorPayload
        {
            public int result;
            public int volume;
            public SipMonitorItem[] monitor;
        }  
		
        public class CommandGetSipMonitorAck
        {
            public string ack;
            public int result;
            public CommandSipMonitorPayload payload;
        }  
		
        public static CommandSipMonitorPayload getSipMonitor(int mode, string ip, string id, string token)
        {
            // Command "get sip-monitor"; the payload, with its monitor array, is returned as
            // parsed.
            CommandGetSipMonitor cmd = new CommandGetSipMonitor();
            cmd.command = "get sip-monitor";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipMonitorAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipMonitorAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostSipMonitor   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandSipMonitorPayload payload;  
        }
		
        public static int postSipMonitor(int mode, string ip, string id, string token, CommandSipMonitorPayload payload)
        {
            // Posts the monitor payload; a null monitor array goes out as JSON null rather than as
            // an empty list.
            CommandPostSipMonitor cmd = new CommandPostSipMonitor();
            cmd.command = "post sip-monitor";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipMonitorAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipMonitorAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion



#region " sip-button "
        public class CommandGetSipButton   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// One button action. Its mode is a JSON string field in the payload and is separate from
        /// the int parameters named mode on the command methods.
        /// </summary>
        public class SipButtonItem
        {
            public string mode;
            public string address;
        }  

        /// <summary>
        /// Button configuration: a mode string, a hang_up string and an ordered action array of
        /// SipButtonItem.
        /// </summary>
        public class CommandSipButtonPayload
        {
            public int result;
            public string mode;
            public string hang_up;
            public SipButtonItem[] action;
        }  
		
        public class CommandGetSipButtonAck
        {
            public string ack;
            public int result;
            public CommandSipButtonPayload payload;
        }  
		
        public static CommandSipButtonPayload getSipButton(int mode, string ip, string id, string token)
        {
            // Command "get sip-button"; the action array is returned in the order the device lists
            // it.
            CommandGetSipButton cmd = new CommandGetSipButton();
            cmd.command = "get sip-button";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipButtonAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipButtonAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostSipButton   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandSipButtonPayload payload;  
        }
		
        public static int postSipButton(int mode, string ip, string id, string token, CommandSipButtonPayload payload)
        {
            // Sends the button payload as given; the action array keeps the caller's order in the
            // JSON.
            CommandPostSipButton cmd = new CommandPostSipButton();
            cmd.command = "post sip-button";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetSipButtonAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetSipButtonAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion




        #region " administration "
        public class CommandGetOverview   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// Read-only status snapshot with device identity, addressing and status strings; there is
        /// no post counterpart. The wrapping ack names its text field command rather than ack.
        /// </summary>
        public class CommandOverviewPayload
        {
            public int result;
            public string device_type;
            public string hardware_version;
            public string software_version;
            public string serial_number;
            public string ip_address;
            public string netmask;
            public string gateway;
            public string primary_dns;
            public string second_dns;
            public string server_ip;
            public string server_status;
            public string sd_card_status;
            public string device_status;
        }  
		
        public class CommandGetOverviewAck
        {
            public string command;
            public int result;
            public CommandOverviewPayload payload;
        }  
		
        public static CommandOverviewPayload getOverview(int mode, string ip, string id, string token)
        {
            // Command "get overview"; only result is checked, and the payload is returned as
            // parsed when it is 200.
            CommandGetOverview cmd = new CommandGetOverview();
            cmd.command = "get overview";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetOverviewAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetOverviewAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }
            return null;
        }
        #endregion

        #region " paramenter "
        public class CommandParamReset   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        public class CommandParamResetAck
        {
            public string ack;
            public int result;
        }
		
        public static bool setParamReset(int mode, string ip, string id, string token)
        {
            // Sends the bare "reset" command with no payload. Result 200 gives true; any other
            // outcome gives false.
            CommandParamReset cmd = new CommandParamReset();
            cmd.command = "reset";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1; 
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandParamResetAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandParamResetAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return true;
                }
            }

            return false;
        }


        public class CommandParamRestore   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        public class CommandParamRestoreAck
        {
            public string ack;
            public int result;
        }
		
        public static bool setParamRestore(int mode, string ip, string id, string token)
        {
            // Same shape as setParamReset with the command text "restore"; only result 200 gives
            // true.
            CommandParamRestore cmd = new CommandParamRestore();
            cmd.command = "restore";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1; 
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandParamRestoreAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandParamRestoreAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return true;
                }
            }

            return false;
        }



        public class CommandParamDefault   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        public class CommandParamDefaultAck
        {
            public string ack;
            public int result;
        }
		
        public static bool setParamDefault(int mode, string ip, string id, string token)
        {
            // Sends "default" with no payload, reducing the reply to true for 200 and false
            // otherwise.
            CommandParamDefault cmd = new CommandParamDefault();
            cmd.command = "default";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1; 
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandParamDefaultAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandParamDefaultAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return true;
                }
            }

            return false;
        }


        public static int setDiskFormat(int mode, string ip, string id, string token)
        {
            // Reuses the CommandParamDefault request class, since only the command text differs.
            // Unlike the neighbouring calls, it returns the device's raw result code, so 200 means
            // success, and -1 when there is no reply text or the reply is JSON null.
            CommandParamDefault cmd = new CommandParamDefault();
            cmd.command = "diskformat";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1; 
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandParamDefaultAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandParamDefaultAck>(str1);
                if (ack != null)
                {
                        return ack.result;
                }
            }

            return -1;
        }
        #endregion

        #region " test "
        public class CommandTest   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        public class CommandTestPayload
        {
            public string echo;
        }  

        public class CommandTestAck
        {
            public string ack;
            public int result;
            public CommandTestPayload payload;
        }
		
        public static string setTest(int mode, string ip, string id, string token)
        {
            // Sends "test" and returns the echo string from a 200 reply. Such a reply must include
            // a payload object, since payload.echo is read without a check. Any other outcome
            // returns null.
            CommandTest cmd = new CommandTest();
            cmd.command = "test";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1; 
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandTestAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandTestAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload.echo;
                }
            }

            return null;
        }
        #endregion
		

        #region " maintain "
        public class CommandMaintain   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandMaintainPayload payload;  
        }  

        /// <summary>
        /// Current and new credentials for the maintain command; setMaintain base64-encodes all
        /// four before sending.
        /// </summary>
        public class CommandMaintainPayload
        {
            public string username;
            public string password;
            public string new_username;
            public string new_password;
        }  

        public class CommandMaintainAck
        {
            public string ack;
            public int result;
        }
		
        public static bool setMaintain(int mode, string ip, string id, string token, CommandMaintainPayload payload)
        {
            // The JSON round trip copies the payload so that the four encodings below do not
            // overwrite the caller's plain values. All four fields must be non-null, because
            // GetBytes throws on null.
            payload = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandMaintainPayload>(Newtonsoft.Json.JsonConvert.SerializeObject(payload));
            byte[] byteUN = System.Text.Encoding.Default.GetBytes(payload.username);
            payload.username = Convert.ToBase64String(byteUN);
            byte[] bytePW = System.Text.Encoding.Default.GetBytes(payload.password);
            payload.password = Convert.ToBase64String(bytePW);

            // The new credentials are encoded the same way as the current ones: Encoding.Default
            // bytes, then base64.
            byte[] byteNUN = System.Text.Encoding.Default.GetBytes(payload.new_username);
            payload.new_username = Convert.ToBase64String(byteNUN);
            byte[] byteNPW = System.Text.Encoding.Default.GetBytes(payload.new_password);
            payload.new_password = Convert.ToBase64String(byteNPW);

            CommandMaintain cmd = new CommandMaintain();
            cmd.command = "maintain";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;

            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);

            string str1; 
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                // True only for result 200; no reply text, a JSON null reply or another result
                // gives false.
                CommandMaintainAck maintainAck = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandMaintainAck>(str1);
                if (maintainAck != null)
                {
                    if (maintainAck.result == 200)
                        return true;
                }
            }

            return false;
        }
        #endregion




        #region " restore  key "
        /// <summary>
        /// Has no token field, so the restore-key requests carry only command and id and need no
        /// prior login.
        /// </summary>
        public class CommandGetRestoreKey   
        {  
            public string command;  
            public string id;  
        }  

        public class CommandRestoreKeyPayload
        {
            public string key;
        }  
		
        public class CommandGetRestoreKeyAck
        {
            public string command;
            public int result;
            public CommandRestoreKeyPayload payload;
        }  
		
        public static CommandRestoreKeyPayload getRestoreKey(int mode, string ip, string id)
        {
            // Command "get restore_key"; returns the key payload on 200, otherwise null.
            CommandGetRestoreKey cmd = new CommandGetRestoreKey();
            cmd.command = "get restore_key";
            cmd.id = id;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandGetRestoreKeyAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetRestoreKeyAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostRestoreKey   
        {  
            public string command;  
            public string id;  
            public CommandRestoreKeyPayload payload;  
        }

        public class CommandPostRestoreKeyAck
        {
            public string command;
            public int result;
        }
		
        public static int postRestoreKey(int mode, string ip, string id, string key)
        {
            // Wraps the key string in a new payload object. Returns 200 on success and 0 on
            // failure, the opposite sense from the 0-for-success codes of the other post methods.
            CommandPostRestoreKey cmd = new CommandPostRestoreKey();
            cmd.command = "post restore_key";
            cmd.id = id;
            cmd.payload = new CommandRestoreKeyPayload();
            cmd.payload.key = key;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandPostRestoreKeyAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandPostRestoreKeyAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.result;
                }
            }
            return 0;
        }
        #endregion
		
			

        #region " GPIO "
        /// <summary>
        /// GPIO settings: server_ip and server_port say where the device reports, and mode and
        /// level are strings whose values the device defines.
        /// </summary>
        public class CommandGpioPayload
        {
            public string server_ip;
            public int server_port;
            public string mode;
            public string level;
        }  
		
        public class CommandGetGpioAck
        {
            public string ack;
            public int result;
            public CommandGpioPayload payload;
        }  
		
        public static CommandGpioPayload getGpio(int mode, string ip, string id, string token)
        {
            // The request is the generic Command with "get gpio"; the reply's payload is returned
            // as parsed on 200.
            Command cmd = new Command();
            cmd.command = "get gpio";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);

            if (str1 != null)
            {
                CommandGetGpioAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetGpioAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostGpio   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandGpioPayload payload;  
        }
		
        public static int postGpio(int mode, string ip, string id, string token, CommandGpioPayload payload)
        {
            // Posts the GPIO payload unchanged and reads back only result.
            CommandPostGpio cmd = new CommandPostGpio();
            cmd.command = "post gpio";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
			
            if (str1 != null)
            {
                CommandGetGpioAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetGpioAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion





        #region " control-uart "
        /// <summary>
        /// Serial and network settings passed through unchanged: numeric fields go out as JSON
        /// numbers and parity as text, with no range checks on this side.
        /// </summary>
        public class CommandControlUartPayload
        {
            public int baudrate;
            public string parity;
            public int databits;
            public int interframespace;
            public int localport;
            public string peerip;
            public int peerport;
        }  
		
        public class CommandGetControlUartAck
        {
            public string ack;
            public int result;
            public CommandControlUartPayload payload;
        }  
		
        public static CommandControlUartPayload getControlUart(int mode, string ip, string id, string token)
        {
            // Generic Command with "get control-uart"; returns the payload on 200, otherwise null.
            Command cmd = new Command();
            cmd.command = "get control-uart";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);

            if (str1 != null)
            {
                CommandGetControlUartAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetControlUartAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostControlUart   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandControlUartPayload payload;  
        }
		
        public static int postControlUart(int mode, string ip, string id, string token, CommandControlUartPayload payload)
        {
            // Sends the control-uart payload as given; 0 for result 200, and 1 otherwise.
            CommandPostControlUart cmd = new CommandPostControlUart();
            cmd.command = "post control-uart";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
			
            if (str1 != null)
            {
                CommandGetControlUartAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetControlUartAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion




        #region " data-uart "
        /// <summary>
        /// The same fields as the control-uart payload, plus maxframe, protocol and workmode.
        /// </summary>
        public class CommandDataUartPayload
        {
            public int baudrate;
            public string parity;
            public int databits;
            public int maxframe;
            public int interframespace;
            public int localport;
            public string protocol;
            public string workmode;
            public string peerip;
            public int peerport;
        }  
		
        public class CommandGetDataUartAck
        {
            public string ack;
            public int result;
            public CommandDataUartPayload payload;
        }  
		
        public static CommandDataUartPayload getDataUart(int mode, string ip, string id, string token)
        {
            // Generic Command with "get data-uart"; the payload is returned as parsed on 200.
            Command cmd = new Command();
            cmd.command = "get data-uart";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);

            if (str1 != null)
            {
                CommandGetDataUartAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetDataUartAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return ack.payload;
                }
            }
            return null;
        }
		
        public class CommandPostDataUart   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandDataUartPayload payload;  
        }
		
        public static int postDataUart(int mode, string ip, string id, string token, CommandDataUartPayload payload)
        {
            // Posts the data-uart payload and maps result 200 to 0, anything else to 1.
            CommandPostDataUart cmd = new CommandPostDataUart();
            cmd.command = "post data-uart";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = payload;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
			
            if (str1 != null)
            {
                CommandGetDataUartAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandGetDataUartAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion


        

        #region " status qeury "
        public class CommandQueryStatus   
        {  
            public string command;  
            public string id;  
            public string token;  
        }  

        /// <summary>
        /// status and time arrive as strings and remotes as a string array; none of them is parsed
        /// further here.
        /// </summary>
        public class CommandQueryStatusPayload
        {
            public string status;
            public string[] remotes;
            public string time;
        }  
		
        public class CommandQueryStatusAck
        {
            public string command;
            public int result;
            public CommandQueryStatusPayload payload;
        }  
		
        public static CommandQueryStatusPayload getQueryStatus(string ip, string id, string token)
        {
            // This call takes no mode argument. It returns the status payload only for result 200,
            // and null otherwise.
            CommandQueryStatus cmd = new CommandQueryStatus();
            cmd.command = "query status";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;
            
            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            
            if (str1 != null)
            {
                CommandQueryStatusAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandQueryStatusAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200) 
                       return ack.payload;
                }
            }
            return null;
        }
        #endregion
		
        #region " call "
        public class CommandCallPayload
        {
            public string[] remotes;
            public string recordingserver;
        }  

        public class CommandCall   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandCallPayload payload;  
        }  
		
        public static int postCall(string ip, string id, string token, string remote, string recordingServer)
        {
            // The single remote is placed in a one-element remotes array, matching the list shape
            // that paging uses. A null recordingServer is sent as JSON null.
            CommandCall cmd = new CommandCall();
            cmd.command = "call";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = new CommandCallPayload();
            cmd.payload.remotes = new string[1];
            cmd.payload.remotes[0] = remote;
            cmd.payload.recordingserver = recordingServer;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);
            if (str1 != null)
            {
                CommandAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion
		
        #region " answer "
        public class CommandAnswerPayload
        {
            public string recordingserver;
        }  

        public class CommandAnswer   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandAnswerPayload payload;  
        }  
		
        public static int postAnswer(string ip, string id, string token, string recordserver)
        {
            // Command "answer" with a payload holding only the recording server; returns 0 on 200,
            // otherwise 1.
            CommandAnswer cmd = new CommandAnswer();
            cmd.command = "answer";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = new CommandAnswerPayload();
            cmd.payload.recordingserver = recordserver;

            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);

            if (str1 != null)
            {
                CommandAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion
		
        #region " hangup "
        public static int postHangup(string ip, string id, string token)
        {
            // Generic Command with the text "hang up", spaces included; returns 0 on 200,
            // otherwise 1.
            Command cmd = new Command();
            cmd.command = "hang up";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);

            if (str1 != null)
            {
                CommandAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion

        #region " paging "
        /// <summary>
        /// datatype is a free string, and remotes lists the paging targets in order.
        /// </summary>
        public class CommandPagingPayload
        {
            public string datatype;
            public string[] remotes;
        }  

        public class CommandPaging   
        {  
            public string command;  
            public string id;  
            public string token;  
            public CommandPagingPayload payload;  
        }  
		
        public static int postPagingStart(string ip, string id, string token, string[] remotes, string datatype)
        {
            // The caller's remotes array is serialized as given: a null array goes out as JSON
            // null and an empty one as [].
            CommandPaging cmd = new CommandPaging();
            cmd.command = "paging start";
            cmd.id = id;
            cmd.token = token;
            cmd.payload = new CommandPagingPayload();
            cmd.payload.datatype = datatype;
            cmd.payload.remotes = remotes;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);

            if (str1 != null)
            {
                CommandAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
		
        public static int postPagingStop(string ip, string id, string token)
        {
            // Generic Command with "paging stop" and no payload; returns 0 for result 200,
            // otherwise 1.
            Command cmd = new Command();
            cmd.command = "paging stop";
            cmd.id = id;
            cmd.token = token;
            string str = Newtonsoft.Json.JsonConvert.SerializeObject(cmd);
            string str1;

            IntPtr pIp = Marshal.StringToHGlobalAnsi(ip);
            IntPtr pId = Marshal.StringToHGlobalAnsi(id);
            IntPtr pcmd = Marshal.StringToHGlobalAnsi(str); 
            IntPtr prsp = _sr_command(pIp, pId, pcmd); 
            str1 = Marshal.PtrToStringAnsi(prsp); 
            Marshal.FreeHGlobal(pIp);
            Marshal.FreeHGlobal(pId);
            Marshal.FreeHGlobal(pcmd);

            if (str1 != null)
            {
                CommandAck ack = Newtonsoft.Json.JsonConvert.DeserializeObject<CommandAck>(str1);
                if (ack != null)
                {
                    if (ack.result == 200)
                        return 0;
                }
            }
            return 1;
        }
        #endregion



        /// <summary>
        /// Reply shape with command, token, id, type, version and ip. Json.NET maps JSON keys onto
        /// these field names, so renaming a field stops it from being filled.
        /// </summary>
        public class DiscoveryCommandAck   
        {  
            public string command;  
            public string token;  
            public string id;  
            public string type;  
            public string version;  
            public string ip;  
        }  
    }


}
