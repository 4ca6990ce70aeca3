public class ExperienceVisualizer
{
    // The experience of the top level.
    public static int GetMaxExpCount()
    {
        return 10000;
    }
}
