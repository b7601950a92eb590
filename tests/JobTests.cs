using Xunit;

// One test a job of the screen, through UIManager.ShowUI and the server stand-in.
public class JobTests
{
    [Fact]
    public void OpenUnlocksTabsByServerDayAndLightsTheRunningContest()
    {
        // The sample server opened 4 days ago: contests 1-3 ended, 4 and 5 running, 6-10 locked.
        Game.Open(d => d.Player.MissionFlags.Clear());

        Assert.False(Game.Shown(Game.Tab(3, "IsLock")));
        Assert.False(Game.Shown(Game.Tab(5, "IsLock")));
        Assert.True(Game.Shown(Game.Tab(6, "IsLock")));
        Assert.True(Game.Shown(Game.Tab(5, "ActiveBg")));
        Assert.False(Game.Shown(Game.Tab(4, "ActiveBg")));
        Assert.True(Game.Shown("KaiFuActivityUI/MainPanel/RankPanel/TextureList/5"));
        Assert.Equal("提升神兽的途径", Game.Text("KaiFuActivityUI/MainPanel/RankPanel/RecommendInfo/Tips"));
        Assert.Equal(5, Game.Node("KaiFuActivityUI/MainPanel/RankPanel/RewardInfo/Scroll View/Grid").childCount);
        Assert.True(Game.Shown(Game.Tab(11, "RedPoint")));
        Assert.True(Game.Shown("KaiFuActivityUI/Scroll View/TagList/0"));
    }
}
