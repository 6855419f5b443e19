using System.Text.RegularExpressions;

/// <summary>
/// Korean text helper: string.Format that also picks the particle after each inserted value.
/// "{0}을(를)" gives "사과를" for 사과 and "수박을" for 수박.
/// </summary>
public static class Galvino
{
    // Pair as written in the text, form after a final consonant, form after a vowel.
    static readonly string[,] particles = {
        { "을(를)", "을", "를" },
        { "이(가)", "이", "가" },
        { "은(는)", "은", "는" },
        { "와(과)", "과", "와" },
    };

    // A placeholder such as {0} or {1:N0}, then one of the pairs right after it.
    static readonly Regex placeholderWithPair = new Regex(@"\{(\d+)([^{}]*)\}(을\(를\)|이\(가\)|은\(는\)|와\(과\))");

    public static string FormatK(string format, object[] args)
    {
        string fixedFormat = placeholderWithPair.Replace(format, m =>
        {
            string value = string.Format("{0" + m.Groups[2].Value + "}", args[int.Parse(m.Groups[1].Value)]);
            string pair = m.Groups[3].Value;
            return m.Value.Substring(0, m.Length - pair.Length) + pickParticle(pair, value);
        });
        return string.Format(fixedFormat, args);
    }

    static string pickParticle(string pair, string value)
    {
        for (int i = 0; i < particles.GetLength(0); i++)
        {
            if (particles[i, 0] == pair)
            {
                return hasFinalConsonant(value) ? particles[i, 1] : particles[i, 2];
            }
        }
        return pair;
    }

    /// <summary>
    /// Hangul syllables (0xAC00..0xD7A3) carry a final consonant unless (ch - 0xAC00) % 28 is 0.
    /// Digits are read as Korean numbers: 0 영, 1 일, 3 삼, 6 육, 7 칠, 8 팔 end in one. Any other
    /// character counts as ending in a vowel.
    /// </summary>
    static bool hasFinalConsonant(string value)
    {
        if (string.IsNullOrEmpty(value))
            return false;
        char last = value[value.Length - 1];
        if (last >= 0xAC00 && last <= 0xD7A3)
            return (last - 0xAC00) % 28 != 0;
        return "013678".IndexOf(last) >= 0;
    }
}
