using System.Collections.Generic;
using Xunit;

// The rules that the jobs rest on, related cases grouped.
public class RuleTests
{
    [Fact]
    public void EndedContestRankedByLongScoreGetsItsRedPoint()
    {
        // Contest 5 ended; the player's LongParam1 meets the goal, IntParam1 does not.
        Game.Open(d => { d.OpenDaysAgo = 7; d.Player.MissionFlags.Clear(); });
        Game.Frame();

        Assert.True(Game.Shown(Game.Tab(5, "RedPoint")));
    }

    [Fact]
    public void Contest10WithNothingClaimableListsTier1000AndNoneReached()
    {
        // Contest 10 running, the player not on its board.
        Game.Open(d => { d.OpenDaysAgo = 9; d.Player.MissionFlags.Clear(); });
        Game.Frame();

        List<string> vTiers = Game.Tiers();
        Assert.StartsWith("1000 ", vTiers[0]);
        Assert.Equal(5, vTiers.Count);
        Assert.DoesNotContain(vTiers, t => t.EndsWith("阶段3"));
    }

    [Fact]
    public void ContestStageFollowsTheServerDay()
    {
        Game.Open(d => d.Player.MissionFlags.Clear());

        Assert.Equal(0, Game.Screen().GetTagStage(6));      // opens tomorrow
        Assert.Equal(1, Game.Screen().GetTagStage(5));      // its first day
        Assert.Equal(6, Game.Screen().GetTagStage(3));      // the day it ends
    }

    [Fact]
    public void RewardTiersOfEndedContestsTakeTheirStages()
    {
        // Contest 4 ended: the player is 2nd by LongParam1, over the goal, with IntParam1 0.
        Game.Open(d => { d.OpenDaysAgo = 5; d.Player.MissionFlags.Clear(); });
        Game.Frame();
        Game.Click(Game.Tab(4));
        List<string> vTiers = Game.Tiers();
        Assert.Equal("401 名次3 目标100000 阶段2", vTiers[0]);     // first claimable first
        Assert.Equal("400 名次1 目标100000 阶段4", vTiers[1]);     // rank limit 1
        Assert.Equal("402 名次10 目标100000 阶段3", vTiers[2]);    // later ones reached

        Game.Click(Game.Tab(3));                                    // not on the board
        Assert.All(Game.Tiers(), t => Assert.EndsWith("阶段4", t));
        Game.Click(Game.Tab(2));                                    // claimed bit set
        Assert.StartsWith("200 ", Game.Tiers()[0]);
        Assert.EndsWith("阶段5", Game.Tiers()[0]);
    }

    [Fact]
    public void TierEndingIn6ReadsItsSecondGoal()
    {
        // Contest 1: the player's level 62 meets goal 60 of tier 103 and 106's first goal, not
        // 106's second goal 70.
        Game.Open(d => d.Player.MissionFlags.Clear());
        Game.Frame();
        Game.Click(Game.Tab(1));

        Assert.Equal(4, Game.Screen().GetTagStage(FB_KaiFuPaiHangTypeProvider.Instance.GetDataById(106), false));
        Assert.NotEqual(4, Game.Screen().GetTagStage(FB_KaiFuPaiHangTypeProvider.Instance.GetDataById(103), false));
    }

    [Fact]
    public void InitOpensContest1ThenTheFirstEndedWithARedPoint()
    {
        // Every contest ended; contest 1 claimed, contest 2 met and unclaimed.
        Game.Open(d => { d.OpenDaysAgo = 12; d.Player.MissionFlags.Clear(); d.Player.MissionData[1] = 2; });
        Assert.True(Game.Shown(Game.Tab(1, "ActiveBg")));

        Game.Frame();
        Game.Click("KaiFuActivityUI/CloseBtn");
        Shark.UIManager.ShowUI(Shark.UIInfo.KaiFuActivityUI);
        Assert.True(Game.Shown(Game.Tab(2, "ActiveBg")));

        Game.Open(d => d.Player.FunctionOpen = 0);                  // first kill not open
        Assert.False(Game.Shown(Game.Tab(0)));
    }

    [Fact]
    public void RecommendationIsShownUnlessTomorrowsDiscountsAreSoldOut()
    {
        const string TuiJian = "KaiFuActivityUI/MainPanel/RankPanel/RecommendInfo/ItemGrid/GetPathItem/TuiJian";
        Game.Open(d => { d.Player.MissionFlags.Clear(); d.Player.ZheKouShangDian.Clear(); });
        Assert.True(Game.Shown(TuiJian));

        Game.Open(d => { d.Player.MissionFlags.Clear(); d.Player.ZheKouShangDian[5].BuyCount = 2; });
        Assert.False(Game.Shown(TuiJian));

        Game.Open(d => { d.OpenDaysAgo = 12; d.Player.MissionFlags.Clear(); });   // none tomorrow
        Assert.False(Game.Shown(TuiJian));
    }

    [Fact]
    public void EndedContestsGetNoRedPointWhenClaimedOrNotRanked()
    {
        Game.Open(d => d.Player.MissionFlags.Clear());
        Game.Frame();

        Assert.False(Game.Shown(Game.Tab(2, "RedPoint")));          // claimed
        Assert.False(Game.Shown(Game.Tab(3, "RedPoint")));          // not on the board
        Assert.False(Game.Shown(Game.Tab(4, "RedPoint")));          // still running
    }
}
