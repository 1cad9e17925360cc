// Stand-in for TextMeshPro: a text label with a colour.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.MonoBehaviour
{
    public string text;
    public UnityEngine.Color color;
}
