/*
 * Holds constant character names in a nested class.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FieldLibrary : MonoBehaviour
{

    public class CharacterNameFields
    {
        public const string YonkersDare = "Yonkers Dare";
    }
}
