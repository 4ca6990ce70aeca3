// Stand-in for Forge Networking (BeardedManStudios): no network session is ever open here, so there is none to drop.
namespace BeardedManStudios.Network;

public static class Networking
{
    public static void Disconnect()
    {
    }
}
