using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

public static class GameUtils
{
    #region Enums & Consts
    public const float PI = Mathf.PI;
    public const float HalfPI = Mathf.PI / 2f;
    public const float TwoPI = 2f * Mathf.PI;

    public static readonly float Half = 1f / 2f;
    public static readonly float Quarter = 1f / 4f;
    public static readonly float Eighth = 1f / 8f;
    public static readonly float Tenth = 1f / 10f;

    public static readonly Vector3 ZeroVector = new Vector3(0f, 0f, 0f);
    public static readonly Vector3 OneVector = new Vector3(1f, 1f, 1f);

    public static readonly Color PaleYellow = new Color32(0xEE, 0xE7, 0xA1, 0xFF); // yellow
    public static readonly Color TealColor = new Color32(0x3F, 0xDA, 0xDA, 0xFF); // turquoise
    public static readonly Color TransparentColor = new Color(0f, 0f, 0f, 0f); // transparent
	
	public static readonly char QuoteChar = '"';
	
	private static readonly string[] EnglishMonths = new string[12] {
		"Jan",
		"Feb",
		"Mar",
		"Apr",
		"May",
		"Jun",
		"Jul",
		"Aug",
		"Sep",
		"Oct",
		"Nov",
		"Dec"
	};
	
	private static readonly string[] GermanMonths = new string[12] {
		"Jan",
		"Feb",
		"M" + 'ä' + "r",
		"Apr",
		"Mai",
		"Jun",
		"Jul",
		"Aug",
		"Sep",
		"Okt",
		"Nov",
		"Dez"
	};
	
	public static readonly char SectionSignChar = '§';
	public static readonly char MicroSignChar = 'µ';

    public static bool pPause = false;
    #endregion


    #region Scene Management
    public static void LoadScene(eScenes scene)
    {
        ScreenBase.CurrentScene = scene;
        InputManager.Reset();
        PrefabManager.pPrefabManagerGlobalInstance = null;
        Application.LoadLevel(scene.ToString().Substring(1));
    }
    #endregion


    #region Unity
    public static void DisableAllButtons()
    {
        // hack hack hack: manchmal entstehen nach Änderung der Scene "dead" Objekte, die sich noch am TouchManager vorbeischleichen und trotzdem Messages empfangen. Die Object-Referenz von diesen Objekten kann in diesen Messages vernullt sein -- hier deaktivieren wir diese Objekte einmalig vor dem Wechsel, in der Hoffnung, diese dann aus dem TouchManager zu filtern.
        Object[] allObjectsArr = Object.FindObjectsOfType(typeof(tk2dButton));

        for (int iObjIndex = 0; iObjIndex < allObjectsArr.Length; iObjIndex++)
            ((tk2dButton)allObjectsArr[iObjIndex]).enabled = false;
    }


    public static void ParentToCamera(Transform target)
    {
        ComponentExtensions.SetParent(target, tk2dCamera.inst.transform);
    }


    public static bool IsNotNull (System.Object target)
    {
        if (target == null)
            return false;
        else
            return true;
    }


    public static string VectorToString(Vector3 vector)
    {
        return "(" + vector.x.ToString() + "; " + vector.y.ToString() + "; " + vector.z.ToString() + ") ";
    }


    public static string VectorToString(Vector2 vector)
    {
        return "(" + vector.x.ToString() + "; " + vector.y.ToString() + ") ";
    }


    public static string FormatSigned(int value)
    {
        if (value < 0)
            return value.ToString();
        else
            if (value > 0)
                return "+" + value.ToString();
        else
            return "+-0";
    }


    public static T ParseEnum<T>(string value)
    {
        try
        {
            return (T)System.Enum.Parse(typeof(T), value, true);
        }
        catch(System.Exception)
        {
            return (T)(System.Enum.GetValues(typeof(T)).GetValue(0));
        }
    }


    public static string OneString()
    {
        return "1";
    }

    // <summary>
    // does sin/cos on degrees
    // </summary>
    public static Vector2 PolarOffset(Vector2 origin, float radius, float angle)
    {
        return new Vector2(
            origin.x + radius * Mathf.Cos(angle * Mathf.Deg2Rad),
            origin.y + radius * Mathf.Sin(angle * Mathf.Deg2Rad)
        );
    }
    
	
    public static bool Overlaps(float left1, float right1, float top1, float bottom1, float left2, float right2, float top2, float bottom2)
    {
        return left1 <= right2 && right1 >= left2 && top1 >= bottom2 && bottom1 <= top2;
    }


    // <summary>
    // ease in/out (sin)
    // </summary>
    public static float EaseInOut(float t)
    {
        return Clamp01Value(1f - (Mathf.Cos(PI * t) + 1f) * 0.5f);
    }


    // <summary>
    // linear
    // </summary>
    public static float Lerp(float from, float to, float t)
    {
        return from + (to - from) * t;
    }


    // <summary>
    // ease in/out (sin)
    // </summary>
    public static float LerpEaseInOut(float from, float to, float t)
    {
        return from + (to - from) * EaseInOut(t);
    }


    // <summary>
    // ease in (sin).
    // </summary>
    public static float LerpEaseIn(float from, float to, float t)
    {
        return from + (to - from) * Clamp01Value(Mathf.Sin(t * HalfPI));
    }


    // <summary>
    // ease out (sin).
    // </summary>
    public static float LerpEaseOut(float from, float to, float t)
    {
        return from + (to - from) * Clamp01Value(1f + Mathf.Cos(PI + t * HalfPI));
    }


    public static Vector2 Lerp(Vector2 from, Vector2 to, float t)
    {
        return new Vector2(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t));
    }


    public static Vector2 LerpEaseOut(Vector2 from, Vector2 to, float t)
    {
        return new Vector2(LerpEaseOut(from.x, to.x, t), LerpEaseOut(from.y, to.y, t));
    }


    public static Vector2 LerpEaseIn(Vector2 from, Vector2 to, float t)
    {
        return new Vector2(LerpEaseIn(from.x, to.x, t), LerpEaseIn(from.y, to.y, t));
    }


    // <summary>
    // liefert mathematisch richtig gerundeten ganzzahligen Float-Wert
    // </summary>
    public static float Round(float value)
    {
        if (value >= 0)
            return (int)(value + 0.5f);
        else
            return (int)(value - 0.5f);
    }
    
    
    public static int RoundToInt(float value)
    {
        return (int)GameUtils.Round(value);
    }

    
    public static int ClampInt(int value, int min, int max)
    {
        if (value < min)
            return min;
        if (value > max)
            return max;

        return value;
    }


    public static int ClampToZero(int value)
    {
        if (value < 0)
            return 0;

        return value;
    }


    public static void ClampToZero(ref int value)
    {
        if (value < 0)
            value = 0;
    }


    public static void ClampToZero(ref ObscuredInt value)
    {
        if (value < 0)
            value = 0;
    }


    public static float Clamp(float value, float min, float max)
    {
        if (value < min)
            return min;
        if (value > max)
            return max;

        return value;
    }


    public static float ClampNonNegative(float value)
    {
        if (value < 0f)
            return 0f;

        return value;
    }


    public static float Clamp01Value(float value)
    {
        if (value < 0f)
            return 0f;
        if (value > 1f)
            return 1f;

        return value;
    }


    // <summary>
    // pass percentage as an int, e.g. 100 should be passed as 100. Subsequently, 1.0f will be returned.
    // </summary>
    public static float PercentToFloat(int percent)
    {
        return 0.01f * percent;
    }


    // <summary>
    // pass percentage as an int, e.g. "int clamp to 100 (max)" should be passed as 100. Subsequently, 1.0f will be returned.
    // </summary>
    public static float PercentToFloatClamped(int percent)
    {
        return Mathf.Clamp01(0.01f * percent);
    }
    

    // <summary>
    // return percentage value
    // </summary>
    public static float FloatToPercent(float t)
    {
        return RoundToInt(t * 100f);
    }


    // <summary>
    // convert two int values (e.g. i_Value = 6 and i_ValueMax = 10) into a single float percentage value in the range of 0.0f and 1.0f
    // </summary>
    public static float RatioClamped(int current, int max)
    {
        return Clamp01Value((float)current / max);
    }
    

    public static bool IsEven(int number)
    {
        return number % 2 == 0;
    }


    public static bool IsOdd(int number)
    {
        return !(number % 2 == 0);
    }
    
    
    public static List<int> TodayParts()
    {
        List<int> LI_Result = new List<int>();
        System.DateTime date = System.DateTime.Now;
        LI_Result.Add(date.Year);
        LI_Result.Add(date.Month);
        LI_Result.Add(date.Day);
        return LI_Result;
    }

    
    public static string FormatDate(List<int> dateParts)
    {
        int year = dateParts[0];
        int month = dateParts[1];
        int day = dateParts[2];

        string sMonthShort = "???";
        if (month >= 1 && month <= 12)
        {
            if (GameDefaults.CurrentLanguage == GameDefaults.eLanguages.German)
                sMonthShort = GermanMonths[month - 1];
            else
                sMonthShort = EnglishMonths[month - 1];
        }

        // no dot after May
        if (month != 5)
            sMonthShort += ".";


        // german date is in the form of "16. Mai 2009" instead of the english "May 16. 2009"
        if (GameDefaults.CurrentLanguage == GameDefaults.eLanguages.German)
            return day.ToString() + ". " + sMonthShort + " " + year.ToString();
        else
            return sMonthShort + " " + day.ToString() + ". " + year.ToString();
    }


    public static string FormatThousands(int number)
    {
        // Zahl mit Kommas = 3-stelligen Trennzeichen darstellen
        string s_score = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}", number);

        // deutsch: Punkte anstatt Kommas als Trennzeichen
        if (GameDefaults.CurrentLanguage == GameDefaults.eLanguages.German)
            s_score = s_score.Replace(",", ".");

        return s_score;
    }


    // <summary>
    // shortens the text with "..." until it fits into the given width and sets it on the text mesh
    // </summary>
    public static void SetTruncatedText(tk2dTextMesh textMesh, string text, int maxWidth)
    {
        textMesh.SetText(TruncateText(textMesh, text, maxWidth));
    }


    public static string TruncateText(tk2dTextMesh textMesh, string text, int maxWidth)
    {
        bool b_AddQuot = text.EndsWith(GameUtils.QuoteChar.ToString());
        
        float curWidth = textMesh.GetMeshDimensionsForString(text).x;
        
        if (curWidth <= maxWidth)
            return text;

        while (curWidth > maxWidth)
        {
            text = text.Substring(0, text.Length - 1);
            curWidth = textMesh.GetMeshDimensionsForString(text + "..." + (b_AddQuot ? GameUtils.QuoteChar.ToString() : string.Empty)).x;
        }

        return text + "..." + (b_AddQuot ? GameUtils.QuoteChar.ToString() : string.Empty);
    }


    public static void PadTextToWidth(tk2dTextMesh textMesh, int minWidth)
    {
        string paddedText = textMesh.text;

        while (textMesh.GetMeshDimensionsForString(paddedText).x < minWidth)
            paddedText += "|";

        textMesh.SetText(paddedText);
    }
    #endregion
}
