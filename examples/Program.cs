// Runs one library example, chosen by name: dotnet run --project examples -- <name>
// Each example is a static class <Name>Example with a static Run() method, in a file of its own.
using System.Reflection;

var examples = typeof(GeofenceExample).Assembly.GetTypes()
    .Where(t => t.Name.EndsWith("Example") && t.GetMethod("Run", BindingFlags.Public | BindingFlags.Static) != null)
    .ToDictionary(t => t.Name[..^"Example".Length], StringComparer.OrdinalIgnoreCase);
if (args.Length == 0 || !examples.TryGetValue(args[0], out var type))
{
    Console.WriteLine("usage: dotnet run --project examples -- <" + string.Join("|", examples.Keys.Order()) + ">");
    return 1;
}
type.GetMethod("Run").Invoke(null, null);
return 0;
