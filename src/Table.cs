/*
 * Loads tab-separated table files into typed rows by reflection. Each provider passes its own type
 * and its row type to TableProvider. The static Instance reads Data/<row class>.txt once when it
 * is initialised: the header names public fields, and each later line fills one row. Rows are kept
 * in file order in ListData and by ID for GetDataById. The row classes declare the fields that the
 * tables fill, and their helpers index the int[] columns directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

// 表格：Data/<行类名>.txt，制表符分隔，首行为列名；列表列以 ; 分隔，布尔列为 0/1
public class TableRow
{
    public int ID;
}

public class TableProvider<TProvider, TRow> where TProvider : new() where TRow : TableRow, new()
{
    public static readonly TProvider Instance = new TProvider();

    public readonly List<TRow> ListData = new List<TRow>();
    private readonly Dictionary<int, TRow> m_dicData = new Dictionary<int, TRow>();

    public TableProvider()
    {
        string[] vLines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", typeof(TRow).Name + ".txt"));
        // Header names must match public fields of TRow exactly. An unknown name gives a null
        // FieldInfo, and SetValue on it throws.
        string[] vColumns = vLines[0].Split('\t');
        for (int i = 1; i < vLines.Length; i++)
        {
            string[] vValues = vLines[i].Split('\t');
            // A line whose cell count differs from the header's is skipped, as a blank line is
            // when the header has more than one column.
            if (vValues.Length != vColumns.Length)
            {
                continue;
            }
            TRow vRow = new TRow();
            for (int j = 0; j < vColumns.Length; j++)
            {
                FieldInfo vField = typeof(TRow).GetField(vColumns[j]);
                vField.SetValue(vRow, ParseValue(vField.FieldType, vValues[j]));
            }
            ListData.Add(vRow);
            // With duplicate IDs, both rows stay in ListData, but the dictionary keeps the later
            // one.
            m_dicData[vRow.ID] = vRow;
        }
    }

    public TRow GetDataById(int nId)
    {
        TRow vRow;
        m_dicData.TryGetValue(nId, out vRow);
        // An unknown ID returns null.
        return vRow;
    }

    private static object ParseValue(Type vType, string sValue)
    {
        if (vType == typeof(int[]))
        {
            // Example: "3;5;" becomes [3, 5], and an empty cell becomes an empty array.
            return Array.ConvertAll(sValue.Split(';', StringSplitOptions.RemoveEmptyEntries), int.Parse);
        }
        if (vType == typeof(bool))
        {
            // Any text other than "0", including an empty cell, reads as true.
            return sValue != "0";
        }
        return Convert.ChangeType(sValue, vType);
    }
}

// 开服排行
public class FB_KaiFuPaiHang : TableRow
{
    public int RankId;                  // 服务器排行榜 ID
    public int OpenDay;                 // 开服第几天开始（0 为开服当天）
    public int EndDays;                 // 开服第几天结束（不含）
    public string RecommendName;
    public int[] RecommendList;         // 推荐的获取途径 FB_GetPathBase，-1 为空
    public int ItemId;
    public int[] TypeList;              // 奖励档位 FB_KaiFuPaiHangType

    public int RecommendListLength { get { return RecommendList.Length; } }
    public int TypeListLength { get { return TypeList.Length; } }

    public int GetRecommendList(int nIndex)
    {
        return RecommendList[nIndex];
    }

    public int GetTypeList(int nIndex)
    {
        return TypeList[nIndex];
    }
}

public class FB_KaiFuPaiHangProvider : TableProvider<FB_KaiFuPaiHangProvider, FB_KaiFuPaiHang>
{
}

// 开服排行奖励档位：ID 的百位为排行，个位为 6 时读第二个目标
public class FB_KaiFuPaiHangType : TableRow
{
    public int PaiHangIndex;            // 名次上限，-1 为不限
    public int[] GoalList;

    public int GetGoalList(int nIndex)
    {
        return GoalList[nIndex];
    }
}

public class FB_KaiFuPaiHangTypeProvider : TableProvider<FB_KaiFuPaiHangTypeProvider, FB_KaiFuPaiHangType>
{
}

// 获取途径
public class FB_GetPathBase : TableRow
{
    public string Name;
}

public class FB_GetPathBaseProvider : TableProvider<FB_GetPathBaseProvider, FB_GetPathBase>
{
}

// 功能：ID 为 EFunctionId
public class FB_FunctionBase : TableRow
{
    public int MFId;                    // 新图标的任务标记
    public bool IsShowNewIcon;
}

public class FB_FunctionBaseProvider : TableProvider<FB_FunctionBaseProvider, FB_FunctionBase>
{
}

public class FB_WorldBoss : TableRow
{
    public int Class;
    public bool IsFirstKillShow;
    public int WorldBossKillMFid;       // 击杀标记
    public int GetRewardMdId;           // 首杀奖励领取记录
}

public class FB_WorldBossProvider : TableProvider<FB_WorldBossProvider, FB_WorldBoss>
{
}

// 坐骑
public class FB_PetBase : TableRow
{
    public int Step;
    public int Level;
}

public class FB_PetBaseProvider : TableProvider<FB_PetBaseProvider, FB_PetBase>
{
}

public class FB_WingBase : TableRow
{
    public int FloorLevel;
    public string Name;
}

public class FB_WingBaseProvider : TableProvider<FB_WingBaseProvider, FB_WingBase>
{
}

// 开服排行折扣商店
public class FB_ZheKouShangDian : TableRow
{
    public int KaiFuPaiHangId;          // 开服第几天上架
    public int MaxCount;
}

public class FB_ZheKouShangDianProvider : TableProvider<FB_ZheKouShangDianProvider, FB_ZheKouShangDian>
{
}
