// Finds the devices on the network, logs in to each with the username and password given on the
// command line, prints its overview and network settings, and logs out.
using System;
using Config;
using Newtonsoft.Json;

if (args.Length < 2)
{
    Console.WriteLine("usage: Example <username> <password>");
    return;
}
foreach (CommandClass.CommandScanAck device in CommandClass.scan_broadcast(null))
{
    string ip = device.payload.ip, id = device.payload.id;
    Console.WriteLine($"device {id} at {ip} ({device.payload.type} {device.payload.version})");
    string token = CommandClass.login(CommandClass.PROTOCAL_UNICAST, ip, id, device.session, args[0], args[1]);
    if (token == null)
    {
        Console.WriteLine("  login failed");
        continue;
    }
    Console.WriteLine("  overview: " + JsonConvert.SerializeObject(CommandClass.getOverview(CommandClass.PROTOCAL_UNICAST, ip, id, token)));
    Console.WriteLine("  network:  " + JsonConvert.SerializeObject(CommandClass.getNetwork(CommandClass.PROTOCAL_UNICAST, ip, id, token)));
    CommandClass.logout(CommandClass.PROTOCAL_UNICAST, ip, id, token);
}
