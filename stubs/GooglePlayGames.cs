// Stand-in for the saved-games client of Google Play Games: one saved game, kept in memory.
namespace GooglePlayGames.BasicApi.SavedGame;

public static class SavedGameClient
{
    static byte[] savedData;

    public static void CommitUpdate(byte[] data) { savedData = data; }

    public static byte[] ReadBinaryData() { return savedData; }
}
