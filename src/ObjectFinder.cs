using UnityEngine;

public static class ObjectFinder
{
    static ArmoryManager armoryManager;

    // A scene without an armory leaves it null.
    public static void Initialise()
    {
        armoryManager = Object.FindObjectOfType<ArmoryManager>(true);
    }

    public static ArmoryManager GetArmorymanager()
    {
        return armoryManager;
    }
}
