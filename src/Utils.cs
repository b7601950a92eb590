/*
 * Text helpers. StrDictionary loads its file once, when the class is first used, and fills
 * numbered placeholders on lookup. Utils holds unit suffixes. MyStrBuilder reuses StringBuilders
 * through a stack: Get pops one or creates one, and Recycle clears a builder and pushes it back. A
 * builder must not be used after Recycle, because a later Get returns that same object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// 客户端字典：Data/StrDictionary.txt，每行“ID<Tab>文本”，文本中的 #{1}、#{2} … 由参数替换
public static class StrDictionary
{
    private static readonly Dictionary<int, string> m_dicString = Load();

    public static string GetClientDictionaryString(int nId, params object[] args)
    {
        string sText;
        if (!m_dicString.TryGetValue(nId, out sText))
        {
            // An unknown id gives an empty string rather than an exception.
            return string.Empty;
        }
        for (int i = 0; i < args.Length; i++)
        {
            // Example: "#{1} got #{2}" with arguments ("A", 3) becomes "A got 3". Placeholders
            // with no matching argument stay as they are.
            sText = sText.Replace("#{" + (i + 1) + "}", args[i].ToString());
        }
        return sText;
    }

    private static Dictionary<int, string> Load()
    {
        Dictionary<int, string> vDic = new Dictionary<int, string>();
        foreach (string sLine in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "StrDictionary.txt")))
        {
            string[] vParts = sLine.Split('\t');
            // Only lines with exactly one tab are kept, so a text cannot contain a tab. A later
            // line with the same id replaces the earlier one.
            if (vParts.Length == 2)
            {
                vDic[int.Parse(vParts[0])] = vParts[1];
            }
        }
        return vDic;
    }
}

public static class Utils
{
    public const string Ji = "级";
    public const string Day = "天";
    public const string Hour = "时";
    public const string Minute = "分";
    public const string Second = "秒";

    public static string GetLvlString(int nLevel)
    {
        return nLevel.ToString();
    }
}

// StringBuilder 池
public static class MyStrBuilder
{
    private static readonly Stack<StringBuilder> m_stackBuilder = new Stack<StringBuilder>();

    public static StringBuilder Get()
    {
        return m_stackBuilder.Count > 0 ? m_stackBuilder.Pop() : new StringBuilder();
    }

    public static void Recycle(StringBuilder sb)
    {
        sb.Clear();
        m_stackBuilder.Push(sb);
    }
}
