/// <summary>
/// Static switch, false until set; the tests set it for third-person following.
/// </summary>
public class SettingsManager
{
    public static bool enableThirdPersonMode;
}
