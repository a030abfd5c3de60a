/*
 * Turns an integer into a display string for the current I2 Localization language.
 * GetLocalizedNumber picks a converter from the two language checks, which look for a word in the
 * lowercased language name, and the converters are also public for direct use. Arabic gets a
 * digit-by-digit character swap of any integer, while Chinese gets a fixed spelling that covers
 * only 1 to 20.
 */
using UnityEngine;
using I2.Loc;

public static class LocalizationHelpers
{
    public static bool CurrentLanguageIsArabic
    {
        get
        {
            // This is a substring match, so any language name containing this word counts, and
            // lowercasing first makes the check case-insensitive.
            return LocalizationManager.CurrentLanguage.ToLower().Contains("arabic");
        }
    }

    public static bool CurrentLanguageIsChinese
    {
        get
        {
            return LocalizationManager.CurrentLanguage.ToLower().Contains("chinese");
        }
    }

    public static string GetLocalizedNumber(int number)
    {
        // Arabic is checked before Chinese, so a name containing both words takes the Arabic path;
        // every other language gets the plain ToString result.
        if (CurrentLanguageIsArabic)
        {
            return ToArabicNumeral(number);
        }
        else if (CurrentLanguageIsChinese)
        {
            return ToChineseNumeral(number);
        }
        else
        {
            return number.ToString();
        }
    }

    /// <summary>
    /// Convert the specified western numeral to an equivalent Arabic numeral
    /// </summary>
    /// <param name="number">The western numeral (0,1,2,3,4,5,6,7,8,9)</param>
    /// <returns>The equivalent Arabic numeral in a string</returns>
    public static string ToArabicNumeral(int number)
    {
        string returnVal = string.Empty;
        // Each character of the decimal string is mapped in order, so 205 becomes three
        // characters: the ones for 2, 0 and 5.
        string numberStr = number.ToString();

        for (int i = 0; i < numberStr.Length; ++i)
        {
            switch (numberStr[i])
            {
                case '0':
                    returnVal += '۰';
                    break;
                case '1':
                    returnVal += '۱';
                    break;
                case '2':
                    returnVal += '۲';
                    break;
                case '3':
                    returnVal += '۳';
                    break;
                case '4':
                    returnVal += '۴';
                    break;
                case '5':
                    returnVal += '۵';
                    break;
                case '6':
                    returnVal += '۶';
                    break;
                case '7':
                    returnVal += '۷';
                    break;
                case '8':
                    returnVal += '۸';
                    break;
                case '9':
                    returnVal += '۹';
                    break;
                // Any non-digit, such as the minus sign of a negative number, is dropped, so -7
                // comes out the same as 7.
                default:
                    break;
            }
        }

        return returnVal;
    }

    /// <summary>
    /// Convert the specified western numeral to an equivalent Chinese numeral
    /// </summary>
    /// <param name="number">The western numeral (0-20)</param>
    /// <returns>The equivalent Chinese numeral in a string</returns>
    public static string ToChineseNumeral(int number)
    {
        string returnVal = string.Empty;

        // Only 1 to 20 have a case; 0, negatives and anything above 20 fall to default and return
        // an empty string, which GetLocalizedNumber passes on unchanged.
        switch (number)
        {
            case 1:
                returnVal += '一';
                break;
            case 2:
                returnVal += '二';
                break;
            case 3:
                returnVal += '三';
                break;
            case 4:
                returnVal += '四';
                break;
            case 5:
                returnVal += '五';
                break;
            case 6:
                returnVal += '六';
                break;
            case 7:
                returnVal += '七';
                break;
            case 8:
                returnVal += '八';
                break;
            case 9:
                returnVal += '九';
                break;
            case 10:
                returnVal += '十';
                break;
            case 11:
                // Eleven to nineteen are the ten character followed by the units character, so 14
                // gives ten then four.
                returnVal += '十';
                returnVal += '一';
                break;
            case 12:
                returnVal += '十';
                returnVal += '二';
                break;
            case 13:
                returnVal += '十';
                returnVal += '三';
                break;
            case 14:
                returnVal += '十';
                returnVal += '四';
                break;
            case 15:
                returnVal += '十';
                returnVal += '五';
                break;
            case 16:
                returnVal += '十';
                returnVal += '六';
                break;
            case 17:
                returnVal += '十';
                returnVal += '七';
                break;
            case 18:
                returnVal += '十';
                returnVal += '八';
                break;
            case 19:
                returnVal += '十';
                returnVal += '九';
                break;
            case 20:
                // Twenty reverses that order, with the two character first and then ten.
                returnVal += '二';
                returnVal += '十';
                break;
            default:
                break;
        }

        return returnVal;
    }
}
