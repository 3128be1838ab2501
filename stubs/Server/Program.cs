// Stand-in for the energy supplier's portal web service (used for running and testing the app here),
// not the real service. Usage: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
namespace PortalStub;

public static class Program
{
    public static void Main(string[] args) => Portal.Create(args).Run();
}
