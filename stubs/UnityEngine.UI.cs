// Stand-in for Unity's UI: Text and Slider print each change as a line.
namespace UnityEngine.UI;

public class Text : Component
{
    /// <summary>
    /// Set-only here; Unity's text can also be read.
    /// </summary>
    public string text { set { Show(value); } }
}

public class Slider : Component
{
    public float value { set { Show(value); } }
}
