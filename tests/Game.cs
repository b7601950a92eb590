using System;
using System.Collections.Generic;
using System.IO;
using Shark;
using UnityEngine;
using Xunit;

// The game's state is static: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the client as the host does: logs in to the server stand-in, opens the screen, runs
// frames and clicks buttons, then reads nodes and labels.
static class Game
{
    public static GameServer Server;

    // Logs in with the sample data, first changed by edit, and opens the screen.
    public static void Open(Action<ServerData> edit = null)
    {
        UIManager.CloseUI(UIInfo.KaiFuActivityUI);
        UIManager.CloseUI(UIInfo.KaiFuActivityTip);
        UIManager.CloseUI(UIInfo.HelpTipsUI);
        GameManager.gameManager = new GameManager();
        NetworkSystem.Instance = new NetworkSystem();
        Server = GameServer.Load();
        edit?.Invoke(Server.Data);
        NetworkSystem.Instance.Connect(Server);
        Frame();
        UIManager.ShowUI(UIInfo.KaiFuActivityUI);
    }

    public static void Frame(long nDeltaMs = 0)
    {
        GameManager.gameManager.Update(nDeltaMs);
    }

    public static Transform Node(string sPath)
    {
        return UIManager.UIRoot.transform.Find(sPath);
    }

    public static bool Shown(string sPath)
    {
        return Node(sPath).gameObject.activeSelf;
    }

    public static string Text(string sPath)
    {
        return Node(sPath).GetComponent<UILabel>().text;
    }

    public static void Click(string sPath)
    {
        Node(sPath).GetComponent<UIButton>().OnClick();
    }

    public static KaiFuActivityUI Screen()
    {
        return Node("KaiFuActivityUI").GetComponent<KaiFuActivityUI>();
    }

    // What the console shows, out and error, while action runs.
    public static string Output(Action action)
    {
        StringWriter vWriter = new StringWriter();
        TextWriter vOut = Console.Out;
        TextWriter vError = Console.Error;
        Console.SetOut(vWriter);
        Console.SetError(vWriter);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(vOut);
            Console.SetError(vError);
        }
        return vWriter.ToString();
    }

    const string RewardGrid = "KaiFuActivityUI/MainPanel/RankPanel/RewardInfo/Scroll View/Grid";

    // The reward tiers as drawn, top to bottom: "<ID> 名次.. 目标.. 阶段<stage>".
    public static List<string> Tiers()
    {
        List<string> vTiers = new List<string>();
        for (int i = 0; i < Node(RewardGrid).childCount; i++)
        {
            vTiers.Add(Node(RewardGrid).GetChild(i).GetComponent<UILabel>().text);
        }
        return vTiers;
    }

    public static string Tab(int nIndex, string sChild = null)
    {
        return "KaiFuActivityUI/Scroll View/TagList/" + nIndex + (sChild == null ? "" : "/" + sChild);
    }
}
