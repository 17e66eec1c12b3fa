/*
 * Drives TextMeshPro validators one key at a time through Type, which passes the text and caret by
 * reference as an input field does and keeps any non-zero character returned. The digit validator
 * should pass only digits. The phone validator should build (123) 456-7890, adding punctuation as
 * digits arrive.
 */
using TMPro;
using Xunit;

public class ValidatorTests
{
    // Types the keys one by one into a field holding text with the caret at its end; returns the
    // characters let through, the text and the caret.
    static (string, string, int) Type(TMP_InputValidator validator, string text, string keys)
    {
        int pos = text.Length;
        string through = "";
        foreach (char key in keys)
        {
            char c = validator.Validate(ref text, ref pos, key);
            // A zero return means the key was rejected.
            if (c != 0) through += c;
        }
        return (through, text, pos);
    }

    [Fact]
    public void DigitValidatorLetsOnlyDigitsThrough()
    {
        Assert.Equal(("0129", "0129", 4), Type(new TMP_DigitValidator(), "", "0a1 2-x9"));
    }

    [Fact]
    public void PhoneValidatorBuildsTheNumberAsDigitsAreTyped()
    {
        var phone = new TMP_PhoneNumberValidator();
        // After the third digit the validator adds the ") " itself, leaving the caret at 6.
        Assert.Equal(("123", "(123) ", 6), Type(phone, "", "123"));
        Assert.Equal(("1234567890", "(123) 456-7890", 14), Type(phone, "", "1234567890"));
    }

    [Fact]
    public void PhoneValidatorIgnoresNonDigitsAndMendsMissingPunctuation()
    {
        var phone = new TMP_PhoneNumberValidator();
        Assert.Equal(("1234567890", "(123) 456-7890", 14), Type(phone, "", "1a2 3(4-5x67)890"));
        // Text missing some punctuation is mended: "(123" or "(123)" plus 4 both become "(123) 4".
        Assert.Equal(("1", "(1", 2), Type(phone, "(", "1"));
        Assert.Equal(("4", "(123) 4", 7), Type(phone, "(123", "4"));
        Assert.Equal(("4", "(123) 4", 7), Type(phone, "(123)", "4"));
        Assert.Equal(("7", "(123) 456-7", 11), Type(phone, "(123) 456", "7"));
    }
}
