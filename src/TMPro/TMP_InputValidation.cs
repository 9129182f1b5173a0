/*
 * Two TMP_InputValidator subclasses each take the current text, the caret position and the typed
 * character, may rewrite the text and caret, and return the character to accept it or (char)0 to
 * reject it. The digit validator inserts at the caret. The phone validator ignores the caret,
 * appends to the end of the text, and builds "(123) 456-7890" as digits arrive.
 */
using UnityEngine;
using TMPro;

namespace TMPro
{
    /// <summary>
    /// Public class derived from TMP_InputValidator used for validating numeric input.
    /// </summary>
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {

        //Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Returning (char)0 rejects the character. An accepted digit is inserted at the caret, which moves by one.
            if (ch >= '0' && ch <= '9') // Digits are the only valid input for this lineType
            {
                text = text.Insert(pos, ch.ToString());
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }
}

namespace TMPro
{
    /// <summary>
    /// Public class derived from TMP_InputValidator used to test validation for phone number input validation.
    /// </summary>
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        //Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch < '0' || ch > '9') // Except for digits everything else is rejected. 
                return (char)0;

            // The loop runs count from 0 to length, and every case reached overwrites pos, so the
            // caret ends at the value of the last case. Only the case equal to length changes
            // text; for example, "(123" has length 4, gets ") 4" appended to become "(123) 7-char
            // text", and pos ends at 7.
            int length = text.Length;
            for (int count = 0; count < length + 1; count++)
            {
                switch (count)
                {
                    // The first digit in empty text gets the opening parenthesis: "(1", caret 2.
                    case 0:
                        if (count == length)
                            text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (count == length)
                            text += ch;
                        pos = 2;
                        break;
                    case 2:
                        if (count == length)
                            text += ch;
                        pos = 3;
                        break;
                    // "(12" plus 3 becomes "(123) ", with the caret at 6 after the space.
                    case 3:
                        if (count == length)
                            text += ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        if (count == length)
                            text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (count == length)
                            text += " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (count == length)
                            text += ch;
                        pos = 7;
                        break;
                    case 7:
                        if (count == length)
                            text += ch;
                        pos = 8;
                        break;
                    // "(123) 45" plus 6 becomes "(123) 456-", with the caret at 10 after the dash.
                    case 8:
                        if (count == length)
                            text += ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (count == length)
                            text += "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (count == length)
                            text += ch;
                        pos = 11;
                        break;
                    case 11:
                        if (count == length)
                            text += ch;
                        pos = 12;
                        break;
                    case 12:
                        if (count == length)
                            text += ch;
                        pos = 13;
                        break;
                    // The last digit completes the 14-character "(123) 456-7890"; with 14 or more
                    // characters no case matches, the text is unchanged and pos becomes 14.
                    case 13:
                        if (count == length)
                            text += ch;
                        pos = 14;
                        break;
                }
            }

            // Any digit is returned, including when the text was left unchanged.
            return ch;
        }
    }
}
