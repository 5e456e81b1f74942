// Stand-in for TextMesh Pro's text component (TMPro.TMP_Text), written from the scripts' calls, not from
// the package's sources: a component holding the text it shows.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }
}
