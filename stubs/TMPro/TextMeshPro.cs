// Stand-in for TextMeshPro's UI text: holds the text it shows.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
