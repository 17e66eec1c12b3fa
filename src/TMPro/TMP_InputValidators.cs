/*
 * Two TextMeshPro input validators, each called once per typed character with the field's text and
 * caret position passed by reference; each writes the characters it accepts into the text itself.
 * The digit validator accepts only 0 to 9, inserts the digit at the caret and moves the caret one
 * place. The phone validator also rejects non-digits. It inserts brackets, a space and a dash to
 * build the pattern (123) 456-7890, and sets the caret just after the new digit.
 */
using UnityEngine;

namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                text = text.Insert(pos, ch.ToString());
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }

    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            if (ch < '0' || ch > '9')
                return (char)0;

            // Only the case whose index equals the current length appends anything, so the loop
            // works as a lookup on length. The caret ends at the value set by the case for that
            // length, or at 14 once the text is full.
            int length = text.Length;
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // Typing 1 into an empty field gives (1 with the caret at 2. Typing 2 then
                    // gives (12, and 3 gives "(123) " with the caret at 6.
                    case 0:
                        if (i == length)
                            text = "(" + ch.ToString();
                        pos = 2;
                        continue;
                    case 1:
                        if (i == length)
                            text += ch.ToString();
                        pos = 2;
                        continue;
                    case 2:
                        if (i == length)
                            text += ch.ToString();
                        pos = 3;
                        continue;
                    case 3:
                        if (i == length)
                            text += ch.ToString() + ") ";
                        pos = 6;
                        continue;
                    // Cases 1, 4, 5 and 9 handle text with missing punctuation. For example, a
                    // length of 4, as in (123 without its bracket, appends ") " and then the
                    // digit.
                    case 4:
                        if (i == length)
                            text += ") " + ch.ToString();
                        pos = 7;
                        continue;
                    case 5:
                        if (i == length)
                            text += " " + ch.ToString();
                        pos = 7;
                        continue;
                    case 6:
                        if (i == length)
                            text += ch.ToString();
                        pos = 7;
                        continue;
                    case 7:
                        if (i == length)
                            text += ch.ToString();
                        pos = 8;
                        continue;
                    case 8:
                        if (i == length)
                            text += ch.ToString() + "-";
                        pos = 10;
                        continue;
                    case 9:
                        if (i == length)
                            text += "-" + ch.ToString();
                        pos = 11;
                        continue;
                    case 10:
                        if (i == length)
                            text += ch.ToString();
                        pos = 11;
                        continue;
                    case 11:
                        if (i == length)
                            text += ch.ToString();
                        pos = 12;
                        continue;
                    case 12:
                        if (i == length)
                            text += ch.ToString();
                        pos = 13;
                        continue;
                    case 13:
                        if (i == length)
                            text += ch.ToString();
                        pos = 14;
                        continue;
                    // At 14 characters the number is complete: the text stays as it is, though the
                    // character is still returned.
                    default:
                        continue;
                }
            }

            return ch;
        }


    }

}
