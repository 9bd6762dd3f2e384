/*
 * NameFormatter builds display names: an affix put before a name, and texts
 * written for both genders. A gendered part is written *G[male|female]*.
 */

public static class NameFormatter
{
    private const string GenderStart = "*G[";
    private const string GenderEnd = "]*";

    // "affix name", or the name alone when there is no affix
    public static string Combine(string affix, string name)
    {
        if (string.IsNullOrEmpty(affix))
        {
            return name;
        }

        return affix + " " + name;
    }

    public static string FormatSkillName(ActiveItems.eItemActiveClasses skill, eGender gender)
    {
        return ApplyGender(ActiveItems.GetItemName(skill), gender);
    }

    // replaces every *G[male|female]* by the part for the gender
    public static string ApplyGender(string text, eGender gender)
    {
        int start = text.IndexOf(GenderStart);
        while (start >= 0)
        {
            int end = text.IndexOf(GenderEnd, start);
            if (end < 0)
            {
                break;
            }

            string[] parts = text.Substring(start + GenderStart.Length, end - start - GenderStart.Length).Split('|');
            string part = parts[parts.Length > 1 && gender == eGender.Female ? 1 : 0];
            text = text.Substring(0, start) + part + text.Substring(end + GenderEnd.Length);
            start = text.IndexOf(GenderStart, start + part.Length);
        }

        return text;
    }
}
