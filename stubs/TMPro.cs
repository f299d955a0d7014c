// A stand-in for TextMeshPro's UI text, not the package: it only holds the text that the scripts set.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
