using System.Collections.Generic;

public class Transliterate
{
    /// <summary>
    /// Keys are single UTF-16 characters stored as one-character strings, matching how
    /// transliterate slices its input; a longer key would never be looked up.
    /// </summary>
    static Dictionary<string, string> char_map;
    static Transliterate()
    {
        // Dictionary.Add throws on a repeated key. That would make this constructor fail and every
        // later use of the class throw TypeInitializationException, so each character may appear
        // only once.
        char_map = new Dictionary<string, string>();
        // Uppercase Latin-1 letters with accents map to their base letter, while the ligature and
        // the thorn become two letters.
        char_map.Add("À", "A");
        char_map.Add("Á", "A");
        char_map.Add("Â", "A");
        char_map.Add("Ã", "A");
        char_map.Add("Ä", "A");
        char_map.Add("Å", "A");
        char_map.Add("Æ", "AE");
        char_map.Add("È", "E");
        char_map.Add("É", "E");
        char_map.Add("Ê", "E");
        char_map.Add("Ë", "E");
        char_map.Add("Ì", "I");
        char_map.Add("Í", "I");
        char_map.Add("Î", "I");
        char_map.Add("Ï", "I");
        char_map.Add("Ð", "D");
        char_map.Add("Ñ", "N");
        char_map.Add("Ò", "O");
        char_map.Add("Ô", "O");
        char_map.Add("Õ", "O");
        // The double-acute Ő and Ű sit among the Latin-1 letters and map the same way.
        char_map.Add("Ő", "O");
        char_map.Add("Ø", "O");
        char_map.Add("Ù", "U");
        char_map.Add("Ú", "U");
        char_map.Add("Û", "U");
        char_map.Add("Ű", "U");
        char_map.Add("Ý", "Y");
        char_map.Add("Þ", "TH");
        // Sharp s becomes "ss", so "Straße" gives "Strasse".
        char_map.Add("ß", "ss");
        // Lowercase counterparts of the block above, mapped to lowercase base letters.
        char_map.Add("à", "a");
        char_map.Add("á", "a");
        char_map.Add("â", "a");
        char_map.Add("ã", "a");
        char_map.Add("ä", "a");
        char_map.Add("å", "a");
        char_map.Add("æ", "ae");
        char_map.Add("è", "e");
        char_map.Add("é", "e");
        char_map.Add("ê", "e");
        char_map.Add("ë", "e");
        char_map.Add("ì", "i");
        char_map.Add("í", "i");
        char_map.Add("î", "i");
        char_map.Add("ï", "i");
        char_map.Add("ð", "d");
        char_map.Add("ñ", "n");
        char_map.Add("ò", "o");
        char_map.Add("ô", "o");
        char_map.Add("õ", "o");
        char_map.Add("ő", "o");
        char_map.Add("ø", "o");
        char_map.Add("ù", "u");
        char_map.Add("ú", "u");
        char_map.Add("û", "u");
        char_map.Add("ű", "u");
        char_map.Add("ý", "y");
        char_map.Add("þ", "th");
        char_map.Add("ÿ", "y");
        char_map.Add("©", "(c)");
        // Greek capitals map letter by letter; Theta and Xi map to the digits shown, and Psi maps
        // to two letters.
        char_map.Add("Α", "A");
        char_map.Add("Β", "B");
        char_map.Add("Γ", "G");
        char_map.Add("Δ", "D");
        char_map.Add("Ε", "E");
        char_map.Add("Ζ", "Z");
        char_map.Add("Η", "H");
        char_map.Add("Θ", "8");
        char_map.Add("Ι", "I");
        char_map.Add("Κ", "K");
        char_map.Add("Λ", "L");
        char_map.Add("Μ", "M");
        char_map.Add("Ν", "N");
        char_map.Add("Ξ", "3");
        char_map.Add("Ο", "O");
        char_map.Add("Π", "P");
        char_map.Add("Ρ", "R");
        char_map.Add("Σ", "S");
        char_map.Add("Τ", "T");
        char_map.Add("Υ", "Y");
        char_map.Add("Φ", "F");
        char_map.Add("Χ", "X");
        char_map.Add("Ψ", "PS");
        char_map.Add("Ω", "W");
        // Capitals carrying tonos or dialytika drop the mark and map like their plain letters.
        char_map.Add("Ά", "A");
        char_map.Add("Έ", "E");
        char_map.Add("Ί", "I");
        char_map.Add("Ό", "O");
        char_map.Add("Ύ", "Y");
        char_map.Add("Ή", "H");
        char_map.Add("Ώ", "W");
        char_map.Add("Ϊ", "I");
        char_map.Add("Ϋ", "Y");
        char_map.Add("α", "a");
        char_map.Add("β", "b");
        char_map.Add("γ", "g");
        char_map.Add("δ", "d");
        char_map.Add("ε", "e");
        char_map.Add("ζ", "z");
        char_map.Add("η", "h");
        char_map.Add("θ", "8");
        char_map.Add("ι", "i");
        char_map.Add("κ", "k");
        char_map.Add("λ", "l");
        char_map.Add("μ", "m");
        char_map.Add("ν", "n");
        char_map.Add("ξ", "3");
        char_map.Add("ο", "o");
        char_map.Add("π", "p");
        char_map.Add("ρ", "r");
        char_map.Add("σ", "s");
        char_map.Add("τ", "t");
        char_map.Add("υ", "y");
        char_map.Add("φ", "f");
        char_map.Add("χ", "x");
        char_map.Add("ψ", "ps");
        char_map.Add("ω", "w");
        char_map.Add("ά", "a");
        char_map.Add("έ", "e");
        char_map.Add("ί", "i");
        char_map.Add("ό", "o");
        char_map.Add("ύ", "y");
        char_map.Add("ή", "h");
        char_map.Add("ώ", "w");
        // Final sigma maps to s like the ordinary sigma, so word endings need no special handling.
        char_map.Add("ς", "s");
        char_map.Add("ϊ", "i");
        char_map.Add("ΰ", "y");
        char_map.Add("ϋ", "y");
        char_map.Add("ΐ", "i");
        char_map.Add("Ş", "S");
        char_map.Add("İ", "I");
        char_map.Add("Ç", "C");
        char_map.Add("Ü", "U");
        char_map.Add("Ö", "O");
        char_map.Add("Ğ", "G");
        char_map.Add("ş", "s");
        char_map.Add("ı", "i");
        char_map.Add("ç", "c");
        char_map.Add("ü", "u");
        char_map.Add("ö", "o");
        char_map.Add("ğ", "g");
        // Cyrillic capitals; some map to two-letter spellings such as Zh, Ch and Ya, with only the
        // first letter capitalised.
        char_map.Add("А", "A");
        char_map.Add("Б", "B");
        char_map.Add("В", "V");
        char_map.Add("Г", "G");
        char_map.Add("Д", "D");
        char_map.Add("Е", "E");
        char_map.Add("Ё", "Yo");
        char_map.Add("Ж", "Zh");
        char_map.Add("З", "Z");
        char_map.Add("И", "I");
        char_map.Add("Й", "J");
        char_map.Add("К", "K");
        char_map.Add("Л", "L");
        char_map.Add("М", "M");
        char_map.Add("Н", "N");
        char_map.Add("О", "O");
        char_map.Add("П", "P");
        char_map.Add("Р", "R");
        char_map.Add("С", "S");
        char_map.Add("Т", "T");
        char_map.Add("У", "U");
        char_map.Add("Ф", "F");
        char_map.Add("Х", "H");
        char_map.Add("Ц", "C");
        char_map.Add("Ч", "Ch");
        char_map.Add("Ш", "Sh");
        char_map.Add("Щ", "Sh");
        // The hard and soft signs map to an empty string, so they vanish: "Объект" gives "Obekt".
        char_map.Add("Ъ", string.Empty);
        char_map.Add("Ы", "Y");
        char_map.Add("Ь", string.Empty);
        char_map.Add("Э", "E");
        char_map.Add("Ю", "Yu");
        char_map.Add("Я", "Ya");
        char_map.Add("а", "a");
        char_map.Add("б", "b");
        char_map.Add("в", "v");
        char_map.Add("г", "g");
        char_map.Add("д", "d");
        char_map.Add("е", "e");
        char_map.Add("ё", "yo");
        char_map.Add("ж", "zh");
        char_map.Add("з", "z");
        char_map.Add("и", "i");
        char_map.Add("й", "j");
        char_map.Add("к", "k");
        char_map.Add("л", "l");
        char_map.Add("м", "m");
        char_map.Add("н", "n");
        char_map.Add("о", "o");
        char_map.Add("п", "p");
        char_map.Add("р", "r");
        char_map.Add("с", "s");
        char_map.Add("т", "t");
        char_map.Add("у", "u");
        char_map.Add("ф", "f");
        char_map.Add("х", "h");
        char_map.Add("ц", "c");
        char_map.Add("ч", "ch");
        char_map.Add("ш", "sh");
        char_map.Add("щ", "sh");
        char_map.Add("ъ", string.Empty);
        char_map.Add("ы", "y");
        char_map.Add("ь", string.Empty);
        char_map.Add("э", "e");
        char_map.Add("ю", "yu");
        char_map.Add("я", "ya");
        // Further Cyrillic letters not in the block above, with two-letter spellings for Є and Ї.
        char_map.Add("Є", "Ye");
        char_map.Add("І", "I");
        char_map.Add("Ї", "Yi");
        char_map.Add("Ґ", "G");
        char_map.Add("є", "ye");
        char_map.Add("і", "i");
        char_map.Add("ї", "yi");
        char_map.Add("ґ", "g");
        // Latin letters with caron or ring map to their base letters.
        char_map.Add("Ď", "D");
        char_map.Add("Ě", "E");
        char_map.Add("Ň", "N");
        char_map.Add("Ř", "R");
        char_map.Add("Ť", "T");
        char_map.Add("Ů", "U");
        char_map.Add("ď", "d");
        char_map.Add("ě", "e");
        char_map.Add("ň", "n");
        char_map.Add("ř", "r");
        char_map.Add("ť", "t");
        char_map.Add("ů", "u");
        // Latin letters with ogonek, acute, stroke or dot above; Ę and Ó map to lowercase letters,
        // unlike their neighbours.
        char_map.Add("Ą", "A");
        char_map.Add("Ć", "C");
        char_map.Add("Ę", "e");
        char_map.Add("Ł", "L");
        char_map.Add("Ń", "N");
        char_map.Add("Ó", "o");
        char_map.Add("Ś", "S");
        char_map.Add("Ź", "Z");
        char_map.Add("Ż", "Z");
        char_map.Add("ą", "a");
        char_map.Add("ć", "c");
        char_map.Add("ę", "e");
        char_map.Add("ł", "l");
        char_map.Add("ń", "n");
        char_map.Add("ó", "o");
        char_map.Add("ś", "s");
        char_map.Add("ź", "z");
        char_map.Add("ż", "z");
        // Latin letters with macron, caron or cedilla; Ī, Ķ and Ū likewise map to lowercase
        // letters.
        char_map.Add("Ā", "A");
        char_map.Add("Č", "C");
        char_map.Add("Ē", "E");
        char_map.Add("Ģ", "G");
        char_map.Add("Ī", "i");
        char_map.Add("Ķ", "k");
        char_map.Add("Ļ", "L");
        char_map.Add("Ņ", "N");
        char_map.Add("Š", "S");
        char_map.Add("Ū", "u");
        char_map.Add("Ž", "Z");
        char_map.Add("ā", "a");
        char_map.Add("č", "c");
        char_map.Add("ē", "e");
        char_map.Add("ģ", "g");
        char_map.Add("ī", "i");
        char_map.Add("ķ", "k");
        char_map.Add("ļ", "l");
        char_map.Add("ņ", "n");
        char_map.Add("š", "s");
        char_map.Add("ū", "u");
        char_map.Add("ž", "z");
    }

    /// <summary>
    /// Each character is looked up on its own. A letter built from a base and a separate combining
    /// mark therefore passes through unchanged. A character outside the basic plane is split into
    /// two halves, and neither half matches a key.
    /// </summary>
    public static string transliterate(string s)
    {
        string ret = string.Empty;
        // A null input throws here on s.Length; an empty string returns empty.
        for (int i = 0; i < s.Length; i++)
        {
            string c = s.Substring(i, 1);
            // For "Ёлка" the four lookups give Yo, l, k and a, so the result is "Yolka"; a
            // character not in the table, such as a digit, is copied as is.
            if (char_map.ContainsKey(c))
                ret += char_map[c];
            else
                ret += c;
        }
        return ret;
    }
}
