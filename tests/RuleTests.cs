using System.Collections.Generic;
using Xunit;

// The rules that the jobs rest on, related cases grouped.
public class RuleTests
{
    const string RewardGrid = "KaiFuActivityUI/MainPanel/RankPanel/RewardInfo/Scroll View/Grid";

    // The reward tiers as drawn, top to bottom: "<ID> 名次.. 目标.. 阶段<stage>".
    static List<string> Tiers()
    {
        List<string> vTiers = new List<string>();
        for (int i = 0; i < Game.Node(RewardGrid).childCount; i++)
        {
            vTiers.Add(Game.Node(RewardGrid).GetChild(i).GetComponent<UILabel>().text);
        }
        return vTiers;
    }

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

        List<string> vTiers = Tiers();
        Assert.StartsWith("1000 ", vTiers[0]);
        Assert.Equal(5, vTiers.Count);
        Assert.DoesNotContain(vTiers, t => t.EndsWith("阶段3"));
    }
}
