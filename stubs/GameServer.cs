// Stand-in for the game server. It holds one player's data, read from a JSON file that the
// setting GAME_SERVER_DATA names (default: server.json, the sample beside this file), and
// answers the client's login, board request and new-icon cancel. Replies travel as JSON text,
// as over the wire. It computes nothing that the client computes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public class ServerData
{
    public int OpenDaysAgo;             // the server opened this many days before today
    public GC_Login_Ret Player = new GC_Login_Ret();
    public List<SMDKaiFuPaiHangRankData> Boards = new List<SMDKaiFuPaiHangRankData>();
}

public class GameServer
{
    private static readonly JsonSerializerOptions m_Options = new JsonSerializerOptions { IncludeFields = true };

    public ServerData Data;

    public GameServer(ServerData data)
    {
        Data = data;
    }

    public static GameServer Load()
    {
        string sPath = Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "server.json");
        return new GameServer(JsonSerializer.Deserialize<ServerData>(File.ReadAllText(sPath), m_Options));
    }

    public List<object> Answer(object msg)
    {
        List<object> vReplies = new List<object>();
        if (msg is CG_Login_Ask)
        {
            Data.Player.ServerTime = DateTime.Now.Ticks / 10000;
            Data.Player.ServerOpenDate = DateTime.Today.AddDays(-Data.OpenDaysAgo);
            vReplies.Add(Data.Player);
        }
        else if (msg is CG_GetKaiFuPaiHang_Ask)
        {
            vReplies.Add(new GC_GetKaiFuPaiHang_Ret { RankId = ((CG_GetKaiFuPaiHang_Ask)msg).RankId, RankData = Data.Boards });
        }
        else if (msg is CG_CancelNewIcon_Ask)
        {
            int nMFId = ((CG_CancelNewIcon_Ask)msg).MFId;
            Data.Player.MissionFlags.Remove(nMFId);
            vReplies.Add(new GC_CancelNewIcon_Ret { MFId = nMFId });
        }
        return vReplies.ConvertAll(r => JsonSerializer.Deserialize(JsonSerializer.Serialize(r, r.GetType(), m_Options), r.GetType(), m_Options));
    }
}
