// Stand-in for the Text and Image of UnityEngine.UI; nothing is drawn.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Image : Component
{
}
