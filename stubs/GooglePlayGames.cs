// Stand-in for the saved-games client of Google Play Games: one saved game, kept in memory.
using System;
using System.Text;

namespace GooglePlayGames.BasicApi.SavedGame;

public static class SavedGameClient
{
    static byte[] savedData;

    public static void CommitUpdate(byte[] data)
    {
        savedData = data;
        Console.WriteLine("Cloud save: " + Encoding.UTF8.GetString(data));
    }
}
