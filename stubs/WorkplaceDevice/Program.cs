using System.Net;
using Makaretu.Dns;
using NATS.Net;

// Stands in for a Workplace device: answers each request on bwp.discover at its NATS server with the
// text of the given file, and advertises itself over mDNS, until it is ended.
// Usage: WorkplaceDevice INSTANCE ADDRESS PORT DEVICE.json
var (instance, address, port, reply) = (args[0], IPAddress.Parse(args[1]), ushort.Parse(args[2]), File.ReadAllText(args[3]));

await using var nats = new NatsClient($"{address}:{port}");
var requests = await nats.Connection.SubscribeCoreAsync<string>("bwp.discover");
using var discovery = new ServiceDiscovery { AnswersContainsAdditionalRecords = true };
discovery.Advertise(new ServiceProfile(instance, "_welvitec-wpdiscovery._tcp", port, [address]));
Console.WriteLine($"Advertising {instance} at {address}:{port}");

await foreach (var request in requests.Msgs.ReadAllAsync())
{
    await request.ReplyAsync(reply);
}
