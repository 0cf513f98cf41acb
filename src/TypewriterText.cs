/*
 * Reveals a TextMeshPro string one character at a time in a coroutine by raising
 * maxVisibleCharacters, waits a delay chosen by character kind, and raises TypewriterCompleted
 * when the reveal finishes. WriteText stops any running reveal before starting a new one. Confirm
 * switches to the fast delay while talking. IsTalking drives the talking indicator opposite to its
 * own value.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TypewriterText : MonoBehaviour
{
    
    [SerializeField] GameObject talkingIndicator;
    TextMeshProUGUI typeWriterText;

    /// <summary>
    /// Each WaitForSeconds is created once and reused; all four delays are 0 seconds as set, so the
    /// character kinds do not differ in pace.
    /// </summary>
    Dictionary<characterType, WaitForSeconds> delayTypes = new Dictionary<characterType, WaitForSeconds>
    {
        {characterType.alphanumeric, new WaitForSeconds(0.00f) },
        {characterType.period, new WaitForSeconds(0.00f) },
        {characterType.comma, new WaitForSeconds(0.00f) },
        {characterType.speedText, new WaitForSeconds(0.00f) }
    };

    int currentIndex;
    Coroutine typewriter;
    public bool speedUpText;
    public event Action TypewriterCompleted;
    private bool isTalking;

    public bool IsTalking
    {
        get { return isTalking; }
        // Clearing IsTalking also cancels the speed-up, so the next message starts at normal pace;
        // the indicator is active only while not talking.
        set
        {
            if(!value)
            {
                this.speedUpText = false;
            }
            this.isTalking = value;
            this.talkingIndicator.SetActive(!value);
        }
    }

    private void Awake()
    {
        typeWriterText = GetComponent<TextMeshProUGUI>();
    }

    public void Confirm()
    {
        if (IsTalking)
        {
            speedUpText = true;
        }
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    public void WriteText(string dialogue)
    {
        
        typeWriterText.text = dialogue;
        // ForceMeshUpdate fills textInfo now, so characterCount is correct before the coroutine
        // reads it.
        typeWriterText.ForceMeshUpdate();
        typeWriterText.maxVisibleCharacters = 0;
        currentIndex = 0;
        // Stopping the old coroutine also clears IsTalking; the new coroutine sets it again on its
        // first step.
        stopTyping();

        typewriter = StartCoroutine(WriteText());
    }

    void skipText()
    {
        stopTyping();
        // Shows every character at once and fires completion without waiting for the coroutine.
        typeWriterText.maxVisibleCharacters = typeWriterText.textInfo.characterCount;
        TypewriterCompleted?.Invoke();

    }

    void stopTyping()
    {
        if (typewriter != null)
        {
            StopCoroutine(typewriter);
            IsTalking = false;
        }

    }

    IEnumerator WriteText()
    {
        IsTalking = true;
        TMP_TextInfo textInfo = typeWriterText.textInfo;
        while (currentIndex < textInfo.characterCount)
        {
            // Letters, digits, whitespace and apostrophes share one delay, commas get their own,
            // and every other character uses the period delay. Once speedUpText is set, it
            // overrides all of these until IsTalking is cleared.
            var currentChar = textInfo.characterInfo[currentIndex].character;
            typeWriterText.maxVisibleCharacters += 1;
            if (speedUpText)
            {
                yield return delayTypes[characterType.speedText];
 
            }
            else if (Char.IsLetterOrDigit(currentChar) || char.IsWhiteSpace(currentChar) || currentChar.Equals('\''))
            {
                yield return delayTypes[characterType.alphanumeric];
            }
            else if (currentChar.Equals(','))
            {
                yield return delayTypes[characterType.comma];
            } else
            {
                yield return delayTypes[characterType.period];
            }
            currentIndex++;
        }
        // Finishing normally clears IsTalking before listeners are notified.
        IsTalking = false;
        TypewriterCompleted?.Invoke();
    }
}
