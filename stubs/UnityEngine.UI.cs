// Stand-in for the UnityEngine.UI components that the menu sets or hands on; nothing is drawn.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Image : Component
{
}
