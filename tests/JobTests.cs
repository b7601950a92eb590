using Shark;
using UnityEngine;
using Xunit;

// One test a job of the screen, through UIManager.ShowUI and the server stand-in. The sample
// server opened 4 days ago: contests 1-3 ended, 4 and 5 running (5 is lit), 6-10 locked.
public class JobTests
{
    /// <summary>
    /// Paths are joined by concatenation, so this keeps its trailing slash; checks on the panel
    /// node itself trim it.
    /// </summary>
    const string RankPanel = "KaiFuActivityUI/MainPanel/RankPanel/";
    const string RankInfo = RankPanel + "RankInfo/";

    // The sample without the first-kill new icon, so that the screen opens on a contest.
    static void OpenOnContest()
    {
        // With the flags left in place, the screen opens on the first-kill panel instead, as
        // FirstKillTabSwitchesPanelsAndCancelsTheNewIcon shows.
        Game.Open(d => d.Player.MissionFlags.Clear());
    }

    [Fact]
    public void OpenUnlocksTabsByServerDayAndLightsTheRunningContest()
    {
        OpenOnContest();

        Assert.False(Game.Shown(Game.Tab(3, "IsLock")));
        Assert.False(Game.Shown(Game.Tab(5, "IsLock")));
        Assert.True(Game.Shown(Game.Tab(6, "IsLock")));
        Assert.True(Game.Shown(Game.Tab(5, "ActiveBg")));
        Assert.False(Game.Shown(Game.Tab(4, "ActiveBg")));
        Assert.True(Game.Shown(RankPanel + "TextureList/5"));
        Assert.False(Game.Shown(RankPanel + "TextureList/4"));
        Assert.Equal("提升神兽的途径", Game.Text(RankPanel + "RecommendInfo/Tips"));
        Assert.Equal("世界Boss", Game.Node(RankPanel + "RecommendInfo/ItemGrid").GetChild(0).GetComponent<UILabel>().text);
        // No frame has run since showing, so the first tier still reads stage -1; after one frame
        // it reads stage 1.
        Assert.Equal("500 名次1 目标50000 阶段-1", Game.Tiers()[0]);
        // Tab 11's red point is already on before any board arrives.
        Assert.True(Game.Shown(Game.Tab(11, "RedPoint")));
        Assert.True(Game.Shown(Game.Tab(0)));
    }

    [Fact]
    public void BoardArrivesOnTheNextFrame()
    {
        OpenOnContest();
        // Contest 1's red point stays off until the frame below delivers the boards.
        Assert.False(Game.Shown(Game.Tab(1, "RedPoint")));

        Game.Frame();

        Assert.Equal("第2名", Game.Text(RankPanel + "MyInfo/Rank"));
        Assert.Equal("我的神兽战力", Game.Text(RankPanel + "MyInfo/Tips"));
        Assert.Equal("120000", Game.Text(RankPanel + "MyInfo/Info"));
        Assert.Equal("500 名次1 目标50000 阶段1", Game.Tiers()[0]);
        Assert.True(Game.Shown(Game.Tab(1, "RedPoint")));
    }

    [Fact]
    public void ClickingATabSwitchesBoardsOrOpensTheTipOrLogsPastTheCachedBoards()
    {
        OpenOnContest();
        Game.Frame();
        Game.Click(Game.Tab(1));
        Assert.True(Game.Shown(Game.Tab(1, "ActiveBg")));
        // Contest 1 shows the player's level where contest 5 shows a power value.
        Assert.Equal("62级", Game.Text(RankPanel + "MyInfo/Info"));

        int nTip = 0;
        // The handler is removed right after the click so it does not outlive this test.
        System.Action<int> vOnTip = n => nTip = n;
        CEventManager.Instance.RegisterEvent(EEventType.Event_OpenKaiFuActivityTip, vOnTip);
        // Tab 7 is locked, so the click fires the tip event with its index instead of switching,
        // and tab 1 stays lit.
        Game.Click(Game.Tab(7));
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OpenKaiFuActivityTip, vOnTip);
        Assert.NotNull(Game.Node("KaiFuActivityTip"));
        Assert.Equal(7, nTip);
        Assert.True(Game.Shown(Game.Tab(1, "ActiveBg")));

        // RemoveRange(3, 7) keeps only three boards, so tab 4 has none cached; clicking it only
        // logs the index and count.
        Game.Open(d => { d.Player.MissionFlags.Clear(); d.Boards.RemoveRange(3, 7); });
        Game.Frame();
        Game.Click(Game.Tab(1));
        Assert.Contains("index:4, lstCount:3", Game.Output(() => Game.Click(Game.Tab(4))));
        Assert.True(Game.Shown(Game.Tab(1, "ActiveBg")));
    }

    [Fact]
    public void RankListShowsRowsMedalsAndMyRowAndCloses()
    {
        OpenOnContest();
        Game.Frame();
        Game.Click(RankPanel + "ShowRankBtn");

        Transform vRows = Game.Node(RankInfo + "Scroll View/Grid");
        Assert.True(Game.Shown(RankPanel + "RankInfo"));
        Assert.Equal(6, vRows.childCount);
        Assert.True(vRows.GetChild(0).Find("Num1").gameObject.activeSelf);
        // Rows at indexes 3 and 4 carry different backgrounds, BG1 then BG2.
        Assert.True(vRows.GetChild(3).Find("BG1").gameObject.activeSelf);
        Assert.True(vRows.GetChild(4).Find("BG2").gameObject.activeSelf);
        Assert.Equal("180000", vRows.GetChild(0).Find("Lvl").GetComponent<UILabel>().text);
        Assert.Equal("神兽战力", Game.Text(RankInfo + "1/Lvl"));
        // The player's own row shows rank 2 with the second-place medal.
        Assert.Equal("2", Game.Text(RankInfo + "MyRank/2/Label1"));
        Assert.True(Game.Shown(RankInfo + "MyRank/2/Num2"));

        Game.Click(RankInfo + "CloseBtn");
        Assert.False(Game.Shown(RankPanel + "RankInfo"));
        Game.Click(Game.Tab(3));
        Game.Click(RankPanel + "ShowRankBtn");
        Assert.True(Game.Shown(RankPanel + "RankInfo"));
        Assert.Equal("未上榜", Game.Text(RankInfo + "MyRank/2/Label1"));
        // vRows was taken before the switch; the same grid node now holds contest 3's single row.
        Assert.Equal("金不换", vRows.GetChild(0).Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(1, vRows.childCount);
    }

    [Fact]
    public void CountdownRunsToTheContestsEnd()
    {
        OpenOnContest();
        // The first 1000 ms frame fills the countdown, still over a day before contest 5 ends.
        Game.Frame(1000);
        string sFirst = Game.Text(RankPanel + "Time");
        Assert.Matches(@"^1天\d+时\d+分\d+秒$", sFirst);

        Game.Frame(1000);
        Assert.NotEqual(sFirst, Game.Text(RankPanel + "Time"));

        // 2 × 24 × 3600 × 1000 = 172,800,000 ms, past the contest's end.
        Game.Frame(2L * 24 * 3600 * 1000);
        Assert.Equal("活动已结束", Game.Text(RankPanel + "Time"));
    }

    [Fact]
    public void FirstKillTabSwitchesPanelsAndCancelsTheNewIcon()
    {
        Game.Open();
        Assert.True(Game.Shown("KaiFuActivityUI/MainPanel/BossFirstKillPanel"));
        Assert.False(Game.Shown(RankPanel.TrimEnd('/')));
        // Opening on first kill neither adds flag 500 nor shows tab 0's new icon.
        Assert.DoesNotContain(500, Game.Server.Data.Player.MissionFlags);
        Assert.False(Game.Shown(Game.Tab(0, "NewIcon")));

        Game.Frame();
        Game.Click(Game.Tab(5));
        Game.Click(Game.Tab(0));
        Assert.True(Game.Shown(Game.Tab(0, "ActiveBg")));
        Assert.True(Game.Shown("KaiFuActivityUI/MainPanel/BossFirstKillPanel"));

        Game.Click("KaiFuActivityUI/CloseBtn");
        // Reopening after close lands on the running contest 5, not on first kill.
        UIManager.ShowUI(UIInfo.KaiFuActivityUI);
        Assert.False(Game.Shown(Game.Tab(0, "NewIcon")));
        Assert.True(Game.Shown(Game.Tab(5, "ActiveBg")));
        Assert.False(Game.Shown(Game.Tab(0, "RedPoint")));

        // With only flag 602 and MissionData[12] at 0, tab 0 gets a red point and the screen opens
        // on it.
        Game.Open(d => { d.Player.MissionFlags = new() { 602 }; d.Player.MissionData[12] = 0; });
        Assert.True(Game.Shown(Game.Tab(0, "RedPoint")));
        Assert.True(Game.Shown(Game.Tab(0, "ActiveBg")));
    }

    [Fact]
    public void RechargeGiftTabOpensFromLevel40()
    {
        Game.Open(d => { d.Player.MissionFlags.Clear(); d.Player.Level = 39; });
        // At level 39 the click is only logged; the tab stays locked and its panel hidden.
        Assert.Contains("充值有礼40级开启", Game.Output(() => Game.Click(Game.Tab(11))));
        Assert.True(Game.Shown(Game.Tab(11, "IsLock")));
        Assert.False(Game.Shown("KaiFuActivityUI/MainPanel/RechargeGiftPanel"));

        OpenOnContest();
        Game.Click(Game.Tab(11));
        Assert.False(Game.Shown(Game.Tab(11, "IsLock")));
        Assert.True(Game.Shown("KaiFuActivityUI/MainPanel/RechargeGiftPanel"));
        Assert.False(Game.Shown(RankPanel.TrimEnd('/')));
    }

    [Fact]
    public void DiscountShopAndRecommendedStateFollowTheirEvents()
    {
        OpenOnContest();
        CEventManager.Instance.FireEvent(EEventType.Event_OpenKaiFuActivityZheKouShop);
        Assert.True(Game.Shown("KaiFuActivityUI/ZheKouShopPanel"));
        Assert.NotNull(Game.Node("KaiFuActivityUI/ZheKouShopPanel").GetComponent<ZheKouShopUI>());

        Assert.True(Game.Shown(RankPanel + "RecommendInfo/ItemGrid/GetPathItem/TuiJian"));
        // The event's bool argument sets the recommended mark directly.
        CEventManager.Instance.FireEvent(EEventType.Event_SetGetPathItemTuiJianState, false);
        Assert.False(Game.Shown(RankPanel + "RecommendInfo/ItemGrid/GetPathItem/TuiJian"));
    }

    [Fact]
    public void HelpOpensWithTitleAndText()
    {
        OpenOnContest();
        Game.Click("KaiFuActivityUI/HelpBtn");

        Assert.Equal("开服排行说明", Game.Text("HelpTipsUI/Title"));
        Assert.StartsWith("1. 开服后", Game.Text("HelpTipsUI/Text"));
        // The help text is numbered points split by newlines.
        Assert.Contains("\n2. ", Game.Text("HelpTipsUI/Text"));
    }

    [Fact]
    public void CloseRemovesTheScreenAndReopeningStartsAfresh()
    {
        OpenOnContest();
        Game.Frame();
        Game.Click(Game.Tab(1));
        Game.Click("KaiFuActivityUI/CloseBtn");

        Assert.Null(Game.Node("KaiFuActivityUI"));
        // Closing destroys the screen node and resets the stored contest index to -1, so reopening
        // lights contest 5 again instead of tab 1.
        Assert.Equal(-1, GameManager.gameManager.PlayerDataPool.CurKaiFuPaiHangIndex);
        Game.Frame(1000);

        UIManager.ShowUI(UIInfo.KaiFuActivityUI);
        Assert.True(Game.Shown(Game.Tab(5, "ActiveBg")));
    }

    [Fact]
    public void RedPointEventClearsThatTabsRedPoint()
    {
        OpenOnContest();
        Game.Frame();
        Assert.True(Game.Shown(Game.Tab(1, "RedPoint")));

        // The event carries the tab index whose red point it clears.
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateKaiFuPaiHangRedPoint, 1);
        Assert.False(Game.Shown(Game.Tab(1, "RedPoint")));
    }
}
