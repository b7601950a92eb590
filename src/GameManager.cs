/*
 * Holds the client's global state in one static GameManager, whose fields the login reply fills
 * and the UI code reads. Update is the per-frame entry: it adds the frame's milliseconds to
 * ServerTimeHelper.CurServerTime, lets NetworkSystem hand queued replies to their handlers, then
 * runs the ComponentBase timers. Because of that order, timer code in a frame sees the advanced
 * time and the data from that frame's replies. The smaller types are plain holders of player,
 * mission and server data, and their lookups return a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using Shark;
using UnityEngine;

// 游戏客户端的全局状态；登录回包填充，每帧由宿主调用 Update
public class GameManager
{
    public static GameManager gameManager = new GameManager();

    public SoundManager SoundManager = new SoundManager();
    public PlayerDataPool PlayerDataPool = new PlayerDataPool();
    public MissionManager MissionManager = new MissionManager();
    public ServerCfg ServerCfg = new ServerCfg();
    public UpAndRedPointManager UpAndRedPointManager = new UpAndRedPointManager();

    // 每帧入口：服务器时间随帧时间前进，处理收到的消息，执行到期的定时器
    public void Update(long nDeltaMs)
    {
        // Time is advanced before messages are handled, so a login reply arriving in this frame
        // overwrites the advanced value with the server's time.
        ServerTimeHelper.CurServerTime += nDeltaMs;
        NetworkSystem.Instance.Update();
        ComponentBase.RunTimers(nDeltaMs);
    }
}

public static class SoundConst
{
    public const int SOUND_OPEN_UI = 1;
    public const int SOUND_CLOSE_UI = 2;
    public const int SOUND_CLICK = 3;
}

public class SoundManager
{
    // 没有音频设备，只记录播放的音效
    public void PlaySoundEffect(int nSoundId)
    {
        Debug.Log("PlaySoundEffect " + nSoundId);
    }
}

public class PlayerAttrData
{
    public int Level;
}

public class PlayerDataPool
{
    public int CurKaiFuPaiHangIndex = -1;                   // 当前开服排行标签，-1 为没有
    public int FunctionOpen;                                // 功能开放位
    public PlayerAttrData AttrData = new PlayerAttrData();
    public List<int> m_lstRechargeGiftState = new List<int>();     // 充值有礼各档状态，1 为可领取
    public List<SMDKaiFuPaiHangRankData> m_lstKaiFuPaiHangRank = new List<SMDKaiFuPaiHangRankData>();
    public Dictionary<int, SMDZheKouShangDianUnit> m_dicZheKouShangDian = new Dictionary<int, SMDZheKouShangDianUnit>();

    // 缓存的开服排行榜，按排行 1..10 的顺序
    public List<SMDKaiFuPaiHangRankData> GetKaiFuPaiHangRank()
    {
        return m_lstKaiFuPaiHangRank;
    }

    // 折扣商店的购买记录，没买过为 null
    public SMDZheKouShangDianUnit GetZheKouShangDianUnit(int nId)
    {
        SMDZheKouShangDianUnit vUnit;
        // TryGetValue leaves vUnit null when nId has no entry, so a missing record gives null
        // rather than an exception.
        m_dicZheKouShangDian.TryGetValue(nId, out vUnit);
        return vUnit;
    }
}

public enum EMissionFlagId
{
    // 标记 ID 来自表格（如 FB_FunctionBase.MFId），直接转换使用
}

public enum EMissionDataId
{
    EMDID_KaiFuPaiHangBossIndex = 1,    // 开服排行奖励领取位，每个排行一位
}

public enum EFunctionId
{
    EFID_BossFirstKill = 12,            // 首杀榜
}

public class MissionInfo
{
    public HashSet<int> m_setFlag = new HashSet<int>();
    public Dictionary<int, int> m_dicData = new Dictionary<int, int>();

    public bool GetMissionFlagById(EMissionFlagId eId)
    {
        return m_setFlag.Contains((int)eId);
    }

    public int GetMissionDataById(EMissionDataId eId)
    {
        int nValue;
        // An id with no entry yields 0, the default of int, so an absent record reads as a value
        // with no bits set.
        m_dicData.TryGetValue((int)eId, out nValue);
        return nValue;
    }
}

public class MissionManager
{
    public MissionInfo Missions = new MissionInfo();
}

public class ServerCfg
{
    public DateTime ServerOpenDate;
}

public class UpAndRedPointManager
{
    public bool CheckRechargeGiftRedPoint()
    {
        // True when any tier's state is 1; an empty list gives false.
        return GameManager.gameManager.PlayerDataPool.m_lstRechargeGiftState.Contains(1);
    }
}

public class PlayerBaseAttr
{
    public string RoleName;
}

public class Obj_MainPlayer
{
    public ulong GUID;
    public PlayerBaseAttr BaseAttr = new PlayerBaseAttr();
}

public class ObjManager
{
    public Obj_MainPlayer MainPlayer = new Obj_MainPlayer();
}

public static class ServerTimeHelper
{
    // 服务器当前时间（毫秒，DateTime.Ticks / 10000）：登录时同步，之后随帧时间前进
    public static long CurServerTime;
}

public static class BitOperator
{
    public static bool GetBitFlag(int nValue, int nBit)
    {
        // Example: nValue 5 (binary 101) with nBit 2 gives 5 & 4 = 4, so true; with nBit 1 it
        // gives 0, so false.
        return (nValue & (1 << nBit)) != 0;
    }
}
