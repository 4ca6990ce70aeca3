// Stand-in for Forge Networking: no network session is ever open here.
namespace BeardedManStudios.Network;

public static class Networking
{
    public static void Disconnect()
    {
    }
}
