/*
 * Drops typed characters found in a fixed set of reserved symbols plus tab; any other character is
 * inserted at the caret, which then moves forward.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FileNameInputValidator : TMP_InputValidator
{
    public override char Validate(ref string text, ref int pos, char ch)
    {
        string invalidChars = "<>:\"/\\|?*\t";

        if (invalidChars.Contains(ch))
        {
            return '\0';
        }

        text = text.Insert(pos, ch.ToString());
        pos++;

        return ch;
    }
}
