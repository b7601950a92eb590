using Shark;

// 充值有礼面板：界面内容不在本项目中
public class RechargeGiftPanel : ComponentBase
{
}
