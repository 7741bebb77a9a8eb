// Runs one library example, chosen by name: dotnet run --project examples -- <name>
var examples = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase)
{
    ["geofence"] = GeofenceExample.Run,
};
if (args.Length == 0 || !examples.TryGetValue(args[0], out var run))
{
    Console.WriteLine("usage: dotnet run --project examples -- <" + string.Join("|", examples.Keys) + ">");
    return 1;
}
run();
return 0;
