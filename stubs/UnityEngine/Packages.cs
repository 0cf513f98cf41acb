// Stand-in for the Unity engine's packages, not the packages: TextMeshPro, the Input System and
// the Visual Scripting string helper, as far as the scripts use them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public char character;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField] string m_text = "";
        public int maxVisibleCharacters = 99999;

        public string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public void ForceMeshUpdate()
        {
            // Counts every char of the raw text, rich-text tags included, unlike TextMeshPro,
            // which leaves tags out of the character info.
            textInfo.characterCount = m_text.Length;
            textInfo.characterInfo = m_text.Select(c => new TMP_CharacterInfo { character = c }).ToArray();
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();

        public struct CallbackContext
        {
        }

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            this.binding = binding;
            all.Add(this);
        }

        public string name { get; }
        public string binding { get; }
        public bool enabled { get; private set; }

        public event System.Action<CallbackContext> performed;

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        internal void Perform() => performed?.Invoke(new CallbackContext());
    }
}

namespace Unity.VisualScripting
{
    public static class StringUtility
    {
        public static string FirstCharacterToUpper(this string s) =>
            string.IsNullOrEmpty(s) ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);
    }
}
