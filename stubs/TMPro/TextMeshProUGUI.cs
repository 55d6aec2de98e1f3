// Stand-in for TextMeshPro's TMPro.TextMeshProUGUI UI label (package absent here): it keeps its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }
}
