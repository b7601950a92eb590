using Shark;

// 首杀榜面板：界面内容不在本项目中
public class BossFirstKillPanel : ComponentBase
{
}
