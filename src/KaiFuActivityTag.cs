/*
 * Writes a reward tier's row ID, rank limit, goals and the given stage into this node's label. For
 * example, goals {3, 5} appear as 3/5.
 */
using Shark;

// 开服排行奖励档位：显示档位（名次上限与目标）和阶段
public class KaiFuActivityTag : ComponentBase
{
    public void Init(FB_KaiFuPaiHangType vTab, int nStage)
    {
        GetComponent<UILabel>().text = string.Format("{0} 名次{1} 目标{2} 阶段{3}", vTab.ID, vTab.PaiHangIndex, string.Join("/", vTab.GoalList), nStage);
    }
}
