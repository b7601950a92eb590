/*
 * Defines the messages exchanged with the game server and the client's end of the connection.
 * SendMessage passes a request to GameServer.Answer and queues the replies. Update runs once per
 * frame from GameManager, drains the queue in arrival order and dispatches each reply by its type.
 * The login reply overwrites time, player and mission state. The board reply caches every board
 * and fires Event_UpdateKaiFuActivity. The icon-cancel reply removes one mission flag.
 */
using System;
using System.Collections.Generic;
using Shark;

public class SMDRankUnit
{
    public ulong Guid;
    public int IntParam1;
    public long LongParam1;
    public string StrParam1;
}

public class SMDKaiFuPaiHangRankData
{
    public int RankId;
    public List<SMDRankUnit> RankList = new List<SMDRankUnit>();
}

public class SMDZheKouShangDianUnit
{
    public int BuyCount;
}

public class CG_Login_Ask
{
}

// 登录回包：服务器时间与玩家状态
public class GC_Login_Ret
{
    public long ServerTime;             // 毫秒
    public DateTime ServerOpenDate;
    public ulong Guid;
    public string RoleName;
    public int Level;
    public int FunctionOpen;
    public List<int> MissionFlags = new List<int>();
    public Dictionary<int, int> MissionData = new Dictionary<int, int>();
    public Dictionary<int, SMDZheKouShangDianUnit> ZheKouShangDian = new Dictionary<int, SMDZheKouShangDianUnit>();
    public List<int> RechargeGiftState = new List<int>();
}

public class CG_GetKaiFuPaiHang_Ask
{
    public int RankId;
}

public class GC_GetKaiFuPaiHang_Ret
{
    public int RankId;                  // 请求的排行榜
    public List<SMDKaiFuPaiHangRankData> RankData = new List<SMDKaiFuPaiHangRankData>();
}

public class CG_CancelNewIcon_Ask
{
    public int MFId;
}

// 服务器已清除该新图标标记
public class GC_CancelNewIcon_Ret
{
    public int MFId;
}

// 与服务器的连接：回包进入队列，由每帧的 Update 交给处理函数，不在 SendMessage 中处理
public class NetworkSystem
{
    public static NetworkSystem Instance = new NetworkSystem();

    private GameServer m_Server;
    private readonly Queue<object> m_queueReceived = new Queue<object>();

    public void Connect(GameServer server)
    {
        m_Server = server;
        SendMessage(new CG_Login_Ask());
    }

    /// <summary>
    /// m_Server stays null until Connect runs, so a message sent before Connect throws a
    /// NullReferenceException here.
    /// </summary>
    public void SendMessage(object msg)
    {
        foreach (object vReply in m_Server.Answer(msg))
        {
            m_queueReceived.Enqueue(vReply);
        }
    }

    public void Update()
    {
        // Handlers may fire events whose listeners send requests, which enqueue onto this same
        // queue, so such replies are handled in this same loop.
        while (m_queueReceived.Count > 0)
        {
            object vMsg = m_queueReceived.Dequeue();
            // A reply of any other type is dequeued and dropped.
            if (vMsg is GC_Login_Ret)
            {
                HandleLogin((GC_Login_Ret)vMsg);
            }
            else if (vMsg is GC_GetKaiFuPaiHang_Ret)
            {
                HandleKaiFuPaiHang((GC_GetKaiFuPaiHang_Ret)vMsg);
            }
            else if (vMsg is GC_CancelNewIcon_Ret)
            {
                // Removing a flag that is not in the set does nothing.
                GameManager.gameManager.MissionManager.Missions.m_setFlag.Remove(((GC_CancelNewIcon_Ret)vMsg).MFId);
            }
        }
    }

    private static void HandleLogin(GC_Login_Ret msg)
    {
        GameManager vGame = GameManager.gameManager;
        // Lists and dictionaries from the message are assigned by reference, so the data pool
        // shares them with msg. Only the flags are copied into a new HashSet.
        ServerTimeHelper.CurServerTime = msg.ServerTime;
        vGame.ServerCfg.ServerOpenDate = msg.ServerOpenDate;
        Singleton<ObjManager>.Instance.MainPlayer.GUID = msg.Guid;
        Singleton<ObjManager>.Instance.MainPlayer.BaseAttr.RoleName = msg.RoleName;
        vGame.PlayerDataPool.AttrData.Level = msg.Level;
        vGame.PlayerDataPool.FunctionOpen = msg.FunctionOpen;
        vGame.PlayerDataPool.m_dicZheKouShangDian = msg.ZheKouShangDian;
        vGame.PlayerDataPool.m_lstRechargeGiftState = msg.RechargeGiftState;
        vGame.MissionManager.Missions.m_setFlag = new HashSet<int>(msg.MissionFlags);
        vGame.MissionManager.Missions.m_dicData = msg.MissionData;
    }

    // 缓存全部排行榜，并把请求的那一个交给界面
    private static void HandleKaiFuPaiHang(GC_GetKaiFuPaiHang_Ret msg)
    {
        GameManager.gameManager.PlayerDataPool.m_lstKaiFuPaiHangRank = msg.RankData;
        // When no board has the requested RankId, the cache is still replaced but no event fires.
        SMDKaiFuPaiHangRankData vRank = msg.RankData.Find(r => r.RankId == msg.RankId);
        if (vRank != null)
        {
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateKaiFuActivity, vRank);
        }
    }
}
