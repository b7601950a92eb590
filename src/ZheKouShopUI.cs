using Shark;

// 开服排行折扣商店：界面内容不在本项目中
public class ZheKouShopUI : ComponentBase
{
}
