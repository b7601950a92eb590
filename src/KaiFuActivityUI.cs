/*
 * Drives a server-opening ranking window with three kinds of tab: tab 0 is the boss first-kill
 * board, tabs 1 to 10 are timed ranking contests, and tab 11 is the recharge gift panel. Awake
 * binds the inspector lists and then calls OnEnable, which registers the event handlers and runs
 * Init. Init picks the starting tab from the contest dates and the saved index, then asks the
 * server for that contest's ranking. The reply comes back through Event_UpdateKaiFuActivity into
 * RefreshPanel and InitPanel, which cache the rank list and the player's position and then redraw
 * the labels, reward tiers and recommendations. The fields nIndex, MyRank, vCurRank,
 * CanOpenIndexId and nTagStage are shared by these methods, so the order of calls in InitPanel and
 * UpdateTagList matters.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using Shark;

// 开服排行
public class KaiFuActivityUI : ComponentBase
{
    /// <summary>
    /// Values 1 to 10 are the ranking tabs. Each value is also the child name of the tab under the
    /// tag list and the id passed to FB_KaiFuPaiHangProvider. EType_Max takes the implicit value 11
    /// and is the exclusive upper bound of every loop over ranking tabs.
    /// </summary>
    enum EKaiFuPaiHang_Type
    {
        EType_Level = 1,                // 人物等级
        EType_StarSoul = 2,             // 星魂
        EType_Diamonds = 3,             // 钻石
        EType_Combat = 4,               // 个人直观战力
        EType_ShenShou = 5,             // 神兽
        EType_Mount = 6,                // 坐骑
        EType_Wing = 7,                 // 翅膀
        EType_ShenWen = 8,              // 神纹
        EType_CombatPet = 9,            // 精灵战力
        EType_Combat2 = 10,             // 总战力	
        EType_Max
    }

    /// <summary>
    /// Stages produced by the two GetTagStage overloads. The int overload only yields NoOpen,
    /// Opening or NoOpening. The tier overload can also yield CanOpen, DaCheng, NoDaCheng and
    /// Opened.
    /// </summary>
    enum EKaiFuPaiHang_Stage
    {
        EType_NoOpen    = 0,   // 没开放
        EType_Opening   = 1,   // 正在开启
        EType_CanOpen   = 2,   // 可以领取
        EType_DaCheng   = 3,   // 已达成
        EType_NoDaCheng = 4,   // 未达成
        EType_Opened    = 5,   // 已经达成领取
        EType_NoOpening = 6,   // 结束
    }



    /// <summary>
    /// Holds ten tab objects. InitPanel-side click handling relies on button i + 4 passing
    /// TagListBtns[i] to OnClickTag, so this order must match the button order in InitAttr.
    /// </summary>
    private List<GameObject> TagListBtns = new List<GameObject>();

    private UIScrollView m_ScrollView;
    private UIGrid m_Grid;
    private GameObject m_Tag;

    private UILabel m_TimeLabel;                        // 倒计时
    private UILabel m_MyInfoTips;                       // 我的信息
    private UILabel m_MyInfo;
    private UILabel m_MyRank;                           // 我的排行

    private GameObject m_TypeList;                      // 标签列表
    private UILabel m_RecommendTips;
    private UIGrid m_RecommendGrid;

    private GameObject m_TextList;
    private GameObject m_GetPathItem;

    private GameObject m_Info;

    private GameObject m_RankInfo;
    private UIScrollView m_RankScrollView;
    private UIGrid m_RankGrid;
    private GameObject m_RankTag_1;
    private GameObject m_RankTag_2;

    /// <summary>
    /// Copy of the rank list for the contest currently shown. A list position is the zero-based
    /// rank, and MyRank indexes into this list.
    /// </summary>
    private List<SMDRankUnit> vCurRank = new List<SMDRankUnit>();

    private GameObject m_SpriteList;
    /// <summary>
    /// The selected tab: 0 is boss first kill, 1 to 10 are ranking types, and 11 is recharge gift.
    /// It stays -1 until Init picks a tab.
    /// </summary>
    private int nIndex = -1;
    /// <summary>
    /// Zero-based position of the main player in vCurRank, or -1 when the player is absent. It is
    /// recomputed by InitPanel after every data refresh.
    /// </summary>
    private int MyRank = -1;
    /// <summary>
    /// Scratch state that carries over between successive GetTagStage(tier) calls in one
    /// UpdateTagList pass. UpdateTagList resets it to -1 before its first loop.
    /// </summary>
    private int nTagStage = -1;
    /// <summary>
    /// ID of the tier that GetTagStage last marked claimable while IsUpdateIndex was true. The
    /// second loop of UpdateTagList skips this ID because the first loop has already drawn it at
    /// the top.
    /// </summary>
    private int CanOpenIndexId = -1;

    /// <summary>
    /// Pools used with NGUITools.GetChild and HideChildren. itemRoot01 serves recommendations,
    /// itemRoot02 and itemRoot03 serve rank rows, and itemRoot04 serves reward tiers.
    /// </summary>
    private GameObject itemRoot01;
    private GameObject itemRoot02;
    private GameObject itemRoot03;
    private GameObject itemRoot04;

    /// <summary>
    /// Together with m_FirstRedIndex, this lets Init jump on first open to the first ended contest
    /// that has a red point. That jump only happens when no contest is running.
    /// </summary>
    private bool m_FirstEnter = true;
    private int m_FirstRedIndex = -1;

    private UILabel m_ZheKouShopName;
    private GameObject m_ZheKouShopPanel;
    private Animator m_ZheKouAnimator;                              // 开服排行折扣商店的动画

    private GameObject m_noRankDataShowGo;

    /// <summary>
    /// Recomputed on every Update from the server open date plus the EndDays of the current tab's
    /// row.
    /// </summary>
    public DateTime EndTime;
    /// <summary>
    /// Seconds component last written to m_TimeLabel, so the label is rebuilt only when that
    /// component changes.
    /// </summary>
    int m_lastSecond = -1;

    /// <summary>
    /// Copy of m_MyInfo's text taken at the end of UpdateRankInfo. ShowRank reuses it for the "my
    /// rank" row.
    /// </summary>
    private string MyRankStr;

    // 首杀榜相关
    private GameObject m_rankPanel;
    private GameObject m_bossFirstKillPanel;
    private GameObject m_bossFirstKillTag;
    private GameObject m_NewIcon;

    // 充值有礼标签
    private GameObject m_RechargeGiftTag;
    private GameObject m_RechargeGiftPanel;

    private UIScrollView m_TagsScrollView;

    /// <summary>
    /// InitAttr must run first because OnEnable, and Init within it, dereference m_TypeList, the
    /// panels and the labels that InitAttr binds.
    /// </summary>
    public override void Awake()
    {
        InitAttr();

        // Each pool node is created only when it is still null, so a repeated Awake does not add
        // extra nodes.
        if (itemRoot01 == null)
        {
            itemRoot01 = UIManager.CreateEmptyNode(gameObject);
        }
        if (itemRoot02 == null)
        {
            itemRoot02 = UIManager.CreateEmptyNode(gameObject);
        }
        if (itemRoot03 == null)
        {
            itemRoot03 = UIManager.CreateEmptyNode(gameObject);
        }
        if (itemRoot04 == null)
        {
            itemRoot04 = UIManager.CreateEmptyNode(gameObject);
        }

        // OnEnable is called directly here so that the handlers are registered and Init runs once
        // every field is bound.
        OnEnable();

        CreateUpdateTimer(UpdateTimerType.OneThousand);
    }

    /// <summary>
    /// Unregisters the handlers through OnDisable. It also clears the first-enter state so that
    /// this instance no longer redirects to a red-point tab.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        OnDisable();

        m_FirstRedIndex = -1;
        m_FirstEnter = false;
    }


    /// <summary>
    /// The five registrations here must stay paired with the five unregistrations in OnDisable.
    /// </summary>
    public override void OnEnable()
    {
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateBossFirstKillTabRedPoint, UpdateBossFirstKillRedPoint);
        CEventManager.Instance.RegisterEvent<SMDKaiFuPaiHangRankData>(EEventType.Event_UpdateKaiFuActivity , RefreshPanel);
        CEventManager.Instance.RegisterEvent<int>(EEventType.Event_UpdateKaiFuPaiHangRedPoint, CloseRedPoint);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OpenKaiFuActivityZheKouShop, OnClickZheKouShopBtn);
        CEventManager.Instance.RegisterEvent(EEventType.Event_ShowRechargeRedPoint, ShowRechargeRedPoint);

        // Init has already picked a ranking tab and sent the rank request before the first-kill
        // check below can override the selection.
        Init();

        // When first kill is open and has a new icon or an unclaimed kill reward, the window
        // switches to tab 0 and asks the first-kill panel to refresh. The rank request sent by
        // Init still arrives later through RefreshPanel.
        if (IsInitBossFirstKill())
        {
            SetIndex(0);
            UpdateRightList();
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateBossFirstKill);
        }
    }

    /// <summary>
    /// Mirrors OnEnable exactly, so no handler fires into a disabled or destroyed window.
    /// </summary>
    public override void OnDisable()
    {
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateBossFirstKillTabRedPoint, UpdateBossFirstKillRedPoint);
        CEventManager.Instance.UnRegisterEvent<SMDKaiFuPaiHangRankData>(EEventType.Event_UpdateKaiFuActivity, RefreshPanel);
        CEventManager.Instance.UnRegisterEvent<int>(EEventType.Event_UpdateKaiFuPaiHangRedPoint, CloseRedPoint);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OpenKaiFuActivityZheKouShop, OnClickZheKouShopBtn);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_ShowRechargeRedPoint, ShowRechargeRedPoint);
    }

    /// <param name="isFromClickTag">是否是点击标签跳转</param>
    public void InitPanel(SMDKaiFuPaiHangRankData vRank, bool isFromClickTag = false)
    {
        // Reset before UpdateTagList so that a claimable tier from the previously shown contest
        // cannot hide a tier of this one. At int.MaxValue, the "ID above the claimable one" test
        // in UpdateTagList never matches.
        CanOpenIndexId = int.MaxValue;
        vCurRank.Clear();
        vCurRank.AddRange(vRank.RankList);
        // MyRank must be computed before UpdateRankInfo and the tier stages, because both of them
        // index vCurRank[MyRank].
        MyRank = GetMyRank();
        UpdateRankInfo();
        UpdateRightList(isFromClickTag);

        // Tab 0 has no reward tiers, texture or recommendations, so those refreshes are skipped
        // for it. Passing 0 means any value other than -1, which makes UpdateTagList compute the
        // real tier stages.
        if (nIndex != 0)
        {
            UpdateTagList(0);
            UpdateTexture();
            UpdateRecommend();
        }
    }

    /// <summary>
    /// Handler for Event_UpdateKaiFuActivity. Besides redrawing the panel, it recomputes the red
    /// points of the ranking tabs from the pooled rank data.
    /// </summary>
    public void RefreshPanel(SMDKaiFuPaiHangRankData vRank)
    {
        InitPanel(vRank);
        UpdateRedPoint();
    }

    /// <summary>
    /// nCurIndex is the tab's child name under the tag list. That child must exist and must have a
    /// RedPoint child.
    /// </summary>
    public void CloseRedPoint(int nCurIndex)
    {
        m_TypeList.transform.Find(nCurIndex + "/RedPoint").gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        UIManager.CloseUI(UIInfo.KaiFuActivityUI);
        GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_CLOSE_UI);

        GameManager.gameManager.PlayerDataPool.CurKaiFuPaiHangIndex = -1;
    }

    /// <summary>
    /// Returns the recommendation items to itemRoot01 and hides sprite slots "1" to "4". It then
    /// shows slot i + 1 for each non-negative recommend entry and draws a GetPathItem for it.
    /// </summary>
    public void UpdateRecommend()
    {
        FB_KaiFuPaiHang vNode = FB_KaiFuPaiHangProvider.Instance.GetDataById(nIndex);
        if (vNode != null)
        {
            NGUITools.HideChildren(m_RecommendGrid, itemRoot01);
            m_RecommendTips.text = vNode.RecommendName;
            for (int i = 1; i <= 4; i++)
            {
                m_SpriteList.transform.Find(i.ToString()).gameObject.SetActive(false);
            }
            for (int i = 0; i < vNode.RecommendListLength; i++)
            {
                if (vNode.GetRecommendList(i) >= 0)
                {
                    FB_GetPathBase vPath = FB_GetPathBaseProvider.Instance.GetDataById(vNode.GetRecommendList(i));
                    // A missing get-path row makes the method return at once. The remaining
                    // entries are not drawn, the grid is not repositioned and the event below does
                    // not fire.
                    if (vPath == null)
                    {
                        return;
                    }
                    m_SpriteList.transform.Find((i + 1).ToString()).gameObject.SetActive(true);
                    var pathItem = NGUITools.GetChild(m_RecommendGrid.gameObject, itemRoot01, m_GetPathItem);
                    CheckAndAddComp<GetPathItem>(pathItem, true).InitItem(vPath, vNode.ItemId);
                }
            }
            m_RecommendGrid.Reposition();
        }

        // The payload is true while the discount shop still has stock (see
        // CheckCurZheKouShopIsSellOut). This event also fires when the current tab has no
        // FB_KaiFuPaiHang row.
        CEventManager.Instance.FireEvent(EEventType.Event_SetGetPathItemTuiJianState, !CheckCurZheKouShopIsSellOut());
    }

    /// <summary>
    /// The texture children are expected to be named "1" to childCount. Exactly the one matching
    /// nIndex is shown, and tab 11 or higher shows none.
    /// </summary>
    public void UpdateTexture()
    {
        for (int i = 0; i < m_TextList.transform.childCount; i++)
        {
            m_TextList.transform.Find((i + 1).ToString()).gameObject.SetActive(false);
        }
        if (nIndex < (int)EKaiFuPaiHang_Type.EType_Max)
        {
            m_TextList.transform.Find(nIndex.ToString()).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Tab children are addressed as "0" to childCount − 1, each with ActiveBg and Bg. The selected
    /// tab gets its ActiveBg shown and its Bg hidden, and every other tab gets the reverse.
    /// </summary>
    public void UpdateRightList(bool isFromClickTag = false)
    {
        Transform vTransform = m_TypeList.transform;
        // 把所有的已选中状态置灰
        for (int i = 0; i < vTransform.childCount; i++)
        {
            vTransform.Find(i + "/ActiveBg").gameObject.SetActive(false);
            vTransform.Find(i + "/Bg").gameObject.SetActive(true);
        }
        // 把当前已选中状态设置亮
        vTransform.Find(nIndex + "/ActiveBg").gameObject.SetActive(true);
        vTransform.Find(nIndex + "/Bg").gameObject.SetActive(false);

        // 通过当前排行榜打开的方式改变相关界面
        // 个人排行相关
        m_rankPanel.SetActive(nIndex != 0);
        // 首杀榜相关
        m_bossFirstKillPanel.SetActive(nIndex == 0);

        // 考虑点击首杀榜标签来检查首杀榜新图标是否要取消显示
        if(nIndex == 0 && m_NewIcon.activeSelf)
        {
            // The 400 to 799 range check comes before the mission flag is read as a new-icon
            // marker. When the flag is set, a cancel request goes to the server, and the icon is
            // then hidden locally in any case.
            FB_FunctionBase vData = FB_FunctionBaseProvider.Instance.GetDataById((int)EFunctionId.EFID_BossFirstKill);
            // Returning here also skips the recharge gift panel update at the end of this method.
            if (vData == null)
                return;

            // 取消新图标显示
            if(vData.MFId >= 400 && vData.MFId <= 799 && vData.IsShowNewIcon
                && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)vData.MFId))
            {
                CG_CancelNewIcon_Ask vNetData = new CG_CancelNewIcon_Ask();
                vNetData.MFId = vData.MFId;
                NetworkSystem.Instance.SendMessage(vNetData);
            }
            m_NewIcon.SetActive(false);
        }

        // 充值有礼相关
        m_RechargeGiftPanel.SetActive(nIndex == 11);
        if(nIndex == 11)
        {
            m_rankPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Lights the red point of each ended contest (tabs 1 to 10) in which the player has an
    /// unclaimed tier goal met. Tier ID / 100 is the contest type, so tier 305 belongs to type 3,
    /// whose pooled list sits at index 2.
    /// </summary>
    public void UpdateRedPoint()
    {
        Transform vTransform = m_TypeList.transform;
        for (int i = 1; i < (int)EKaiFuPaiHang_Type.EType_Max; i++)
        {
            vTransform.Find(i + "/RedPoint").gameObject.SetActive(false);
            var vNode = FB_KaiFuPaiHangProvider.Instance.GetDataById(i);
            if (vNode != null && GetTagStage(i) == (int)EKaiFuPaiHang_Stage.EType_NoOpening)
            {
                for (int j = 0; j < vNode.TypeListLength; j++)
                {
                    var vType = FB_KaiFuPaiHangTypeProvider.Instance.GetDataById(vNode.GetTypeList(j));
                    if (null != vType)
                    {
                        // The pooled list must have at least type entries. For example, type 3
                        // needs a count of 3 or more. A shorter list stops the scan for this tab.
                        if (GameManager.gameManager.PlayerDataPool.GetKaiFuPaiHangRank().Count <= (vType.ID / 100 - 1))
                        {
                            break;
                        }
                        // A set bit for the contest type in EMDID_KaiFuPaiHangBossIndex marks the
                        // reward as already claimed, so those tiers produce no red point.
                        if (BitOperator.GetBitFlag(GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDID_KaiFuPaiHangBossIndex), vType.ID / 100) == false)
                        {
                            for (int x = 0;
                                x < GameManager.gameManager.PlayerDataPool.GetKaiFuPaiHangRank()[vType.ID / 100 - 1].RankList.Count;
                                x++)
                            {
                                // Types 4, 5 and 10 are compared through LongParam1 and all others
                                // through IntParam1. Only the main player's own entry can light
                                // the point, and only against goal 0. The break leaves just the
                                // row scan, so the loop goes on to the next tier.
                                if (((vType.ID / 100 == (int)EKaiFuPaiHang_Type.EType_ShenShou || vType.ID / 100 == (int)EKaiFuPaiHang_Type.EType_Combat || vType.ID / 100 == (int)EKaiFuPaiHang_Type.EType_Combat2
                                      ? GameManager.gameManager.PlayerDataPool.GetKaiFuPaiHangRank()[vType.ID / 100 - 1]
                                          .RankList[x].LongParam1
                                      : GameManager.gameManager.PlayerDataPool.GetKaiFuPaiHangRank()[vType.ID / 100 - 1]
                                          .RankList[x].IntParam1) >= vType.GetGoalList(0)) &&
                                    GameManager.gameManager.PlayerDataPool.GetKaiFuPaiHangRank()[vType.ID / 100 - 1]
                                        .RankList[x].Guid == Singleton<ObjManager>.Instance.MainPlayer.GUID)
                                {
                                    // On first enter this records the lowest-numbered ended tab
                                    // with a red point. Init uses it as the default tab.
                                    if (m_FirstEnter == true && m_FirstRedIndex == -1)
                                    {
                                        m_FirstRedIndex = i;
                                    }

                                    vTransform.Find(i + "/RedPoint").gameObject.SetActive(true);
                                    break;
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    // 排行榜首杀榜特殊处理
    private bool IsInitBossFirstKill()
    {
        // Returns true when first kill is open and either its new-icon flag is set or some boss
        // has a kill reward still unclaimed. OnEnable uses the result to switch to tab 0.
        bool isShowNewIcon = false;

        //是否开放首杀榜
        if (BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, (int)EFunctionId.EFID_BossFirstKill) == false)
        {
            // When the function is closed, the tab is hidden and the tag grid is repositioned so
            // that no gap is left.
            m_bossFirstKillTag.SetActive(false);
            m_TypeList.GetComponent<UIGrid>().Reposition();
            return false;
        }

        // 标签是否有新图标显示
        FB_FunctionBase vData = FB_FunctionBaseProvider.Instance.GetDataById((int)EFunctionId.EFID_BossFirstKill);
        if (vData == null)
            return false;

        // 显示新图标
        if (vData.MFId >= 400 && vData.MFId <= 799 && vData.IsShowNewIcon)
        {
            m_NewIcon.SetActive(GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)vData.MFId));
            isShowNewIcon = GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)vData.MFId);
        }

        m_bossFirstKillTag.SetActive(true);
        m_TypeList.GetComponent<UIGrid>().Reposition();

        // 首杀榜红点
        List<FB_WorldBoss> vBossList = FB_WorldBossProvider.Instance.ListData;
        for (int i = 0; i < vBossList.Count; i++)
        {
            // Only bosses whose Class / 100 equals 1 count toward the first-kill board.
            if (vBossList[i].Class / 100 != 1)
            {
                continue;
            }

            // A reward is pending when the boss is shown on the board, its kill flag is set and
            // its reward data is still 0 or lower.
            if (vBossList[i].IsFirstKillShow && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)vBossList[i].WorldBossKillMFid)
                && GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)vBossList[i].GetRewardMdId) <= 0)
            {
                isShowNewIcon = true;
                break;
            }
        }

        return isShowNewIcon;
    }

    /// <summary>
    /// Uses the same pending-reward test as IsInitBossFirstKill to drive the red point on tab "0".
    /// It is also the handler for Event_UpdateBossFirstKillTabRedPoint.
    /// </summary>
    public void UpdateBossFirstKillRedPoint()
    {
        bool isShowRedPoint = false;
        List<FB_WorldBoss> vBossList = FB_WorldBossProvider.Instance.ListData;
        for (int i = 0; i < vBossList.Count; i++)
        {
            if (vBossList[i].Class / 100 != 1)
            {
                continue;
            }

            if (vBossList[i].IsFirstKillShow && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)vBossList[i].WorldBossKillMFid)
                && GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)vBossList[i].GetRewardMdId) <= 0)
            {
                isShowRedPoint = true;
                break;
            }
        }

        m_TypeList.transform.Find("0/RedPoint").gameObject.SetActive(isShowRedPoint);
    }

    public void Init()
    {
        Transform vTransform = m_TypeList.transform;
        // GetTagStage(int) only returns the three stages handled here. Each running contest
        // overwrites nIndex, so the highest-numbered running tab becomes the candidate.
        for (int i = 1; i < (int)EKaiFuPaiHang_Type.EType_Max; i++)
        {
            switch (GetTagStage(i))
            {
                case (int)EKaiFuPaiHang_Stage.EType_NoOpen:
                    vTransform.Find(i + "/IsLock").gameObject.SetActive(true);
                    break;
                case (int)EKaiFuPaiHang_Stage.EType_Opening:
                    nIndex = i;
                    vTransform.Find(i + "/IsLock").gameObject.SetActive(false);
                    break;
                case (int)EKaiFuPaiHang_Stage.EType_NoOpening:
                    vTransform.Find(i + "/IsLock").gameObject.SetActive(false);
                    break;
            }
        }

        // 没有开放标签时默认进入第一个
        bool isDefaultShow = false;
        // If no contest is running and nIndex has no earlier value, the window falls back to tab
        // 1. Only this fallback allows the first-enter red-point jump further down.
        if (nIndex == -1)
        {
            isDefaultShow = true;
            nIndex = 1;
        }

        // 当前开服排行榜数据存在，打开时直接定位到该标签
        if(GameManager.gameManager.PlayerDataPool.CurKaiFuPaiHangIndex > 0)
        {
            nIndex = GameManager.gameManager.PlayerDataPool.CurKaiFuPaiHangIndex;
        }
        else
            GameManager.gameManager.PlayerDataPool.CurKaiFuPaiHangIndex = nIndex;

        // 更新红点信息
        UpdateRedPoint();
        // 更新首杀榜红点信息
        UpdateBossFirstKillRedPoint();
        // 充值有礼红点
        ShowRechargeRedPoint();
        SetRechargeTagLockState();

        CG_GetKaiFuPaiHang_Ask vNetData = new CG_GetKaiFuPaiHang_Ask();
        // This must come after UpdateRedPoint, which fills m_FirstRedIndex. The jump is consumed
        // once, because both fields are cleared here.
        if (isDefaultShow && m_FirstEnter && m_FirstRedIndex != -1)
        {
            nIndex = m_FirstRedIndex;
            m_FirstRedIndex = -1;
            m_FirstEnter = false;
        }
        // Requests the rank list for the chosen contest row. The reply reaches RefreshPanel
        // through Event_UpdateKaiFuActivity.
        vNetData.RankId = FB_KaiFuPaiHangProvider.Instance.GetDataById(nIndex).RankId;
        NetworkSystem.Instance.SendMessage(vNetData);

        // Stage -1 draws the tiers with stage -1 while the fresh ranking is still pending.
        UpdateTagList(-1);
        UpdateRightList();
        UpdateTexture();
        UpdateRecommend();
    }

    /// <summary>
    /// Every index below is a position in inspector-filled lists, so reordering those lists changes
    /// what each field and button points to.
    /// </summary>
    private void InitAttr()
    {
        AttributeList vAttr = GetAttrList();
        List<GameObject> vGameObjs = vAttr.m_lstGameObj;
        List<UILabel> vLabels = vAttr.m_lstLabel;

        m_ScrollView = vGameObjs[0].GetComponent<UIScrollView>();
        m_Grid = vGameObjs[1].GetComponent<UIGrid>();
        m_Tag = vGameObjs[2];

        m_RecommendGrid = vGameObjs[3].GetComponent<UIGrid>();
        m_GetPathItem = vGameObjs[4];

        m_RankScrollView = vGameObjs[5].GetComponent<UIScrollView>();
        m_RankGrid = vGameObjs[6].GetComponent<UIGrid>();

        // Ten tabs in total: objects 7 to 12, then 23, 24, 25 and 27. This order must line up with
        // buttons 4 to 13 further down.
        for (int i = 7; i <= 12; i++)
        {
            TagListBtns.Add(vGameObjs[i]);
        }
        TagListBtns.Add(vGameObjs[23]);

        TagListBtns.Add(vGameObjs[24]);
        TagListBtns.Add(vGameObjs[25]);
        TagListBtns.Add(vGameObjs[27]);

        m_ZheKouShopPanel = vGameObjs[13];
        m_noRankDataShowGo = vGameObjs[15];
        m_Info = vGameObjs[16];
        m_rankPanel = vGameObjs[17];
        m_bossFirstKillPanel = vGameObjs[18];
        // The first-kill and recharge panels get their components at bind time, so they exist
        // before the events that drive them fire.
        CheckAndAddComp<BossFirstKillPanel>(m_bossFirstKillPanel, true);
        m_bossFirstKillTag = vGameObjs[19];
        m_NewIcon = vGameObjs[20];

        m_RechargeGiftTag = vGameObjs[21];
        m_RechargeGiftPanel = vGameObjs[22];
        CheckAndAddComp<RechargeGiftPanel>(m_RechargeGiftPanel, true);

        m_TagsScrollView = vGameObjs[26].GetComponent<UIScrollView>();

        m_TimeLabel = vLabels[0];
        m_MyInfoTips = vLabels[1];
        m_MyInfo = vLabels[2];
        m_MyRank = vLabels[3];
        m_RecommendTips = vLabels[4];

        var uiBtns = vAttr.m_lstUIButton;
        // Button mapping: 0 collapses the rank list, 1 closes the window, 2 opens help, 3 expands
        // the rank list, 4 to 13 are the ranking tabs with their tab objects, 14 is the first-kill
        // tab and 15 is the recharge tab.
        uiBtns[0].onClick.Add(new EventDelegate(CloseRank));
        uiBtns[1].onClick.Add(new EventDelegate(OnClickClose));
        uiBtns[2].onClick.Add(new EventDelegate(OnClickHelp));
        uiBtns[3].onClick.Add(new EventDelegate(ShowRank));
        for (int i = 4; i <= 13; i++)
        {
            uiBtns[i].onClick.Add(new EventDelegate(new EventDelegate.CallbackWithGO(OnClickTag), TagListBtns[i - 4]));
        }
        uiBtns[14].onClick.Add(new EventDelegate(OnClickBossFirstKillTag));
        uiBtns[15].onClick.Add(new EventDelegate(RechargeGiftTabClick));

        m_TypeList = transform.Find("Scroll View/TagList").gameObject;
        m_TextList = transform.Find("MainPanel/RankPanel/TextureList").gameObject;
        m_RankInfo = transform.Find("MainPanel/RankPanel/RankInfo").gameObject;
        m_RankTag_1 = transform.Find("MainPanel/RankPanel/RankInfo/RankTag_1").gameObject;
        m_RankTag_2 = transform.Find("MainPanel/RankPanel/RankInfo/RankTag_2").gameObject;
        m_SpriteList = transform.Find("MainPanel/RankPanel/RecommendInfo/Grid").gameObject;
    }

    /// <summary>
    /// Handler for Event_OpenKaiFuActivityZheKouShop. The shop component is added on first use
    /// before the panel is shown.
    /// </summary>
    private void OnClickZheKouShopBtn()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_OPEN_UI);

        CheckAndAddComp<ZheKouShopUI>(m_ZheKouShopPanel, true);
        m_ZheKouShopPanel.SetActive(true);
    }

    public void CloseRank() //收起排行榜
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_CLOSE_UI);

        m_RankInfo.SetActive(false);
    }

    /// <summary>
    /// First returns every rank row to its pool and clears its badges and backgrounds. Rows are
    /// sorted back by name: a row named "itemRoot02" goes to itemRoot02 and any other row to
    /// itemRoot03.
    /// </summary>
    public void ShowRank() //打开排行榜
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_OPEN_UI);

        List<Transform> vRank = m_RankGrid.GetChildList();
        for (int i = 0; i < vRank.Count; i++)
        {
            vRank[i].Find("Num1").gameObject.SetActive(false);
            vRank[i].Find("Num2").gameObject.SetActive(false);
            vRank[i].Find("Num3").gameObject.SetActive(false);
            vRank[i].Find("BG1").gameObject.SetActive(false);
            vRank[i].Find("BG2").gameObject.SetActive(false);

            if (vRank[i].name == "itemRoot02")
            {
                NGUITools.HideChild(itemRoot02, vRank[i].gameObject);
            }
            else
            {
                NGUITools.HideChild(itemRoot03, vRank[i].gameObject);
            }
                
        }

        if (vCurRank.Count > 0)
        {
            m_noRankDataShowGo.SetActive(false);
        }
        else
        {
            m_noRankDataShowGo.SetActive(true);
        }


        int nOffset = 0;
        // When the last entry is the main player, that entry is left out of the rows. For example,
        // entries A, B and then the player draw two rows.
        if (vCurRank.Count != 0)
        {
            if (vCurRank[vCurRank.Count - 1].Guid == Singleton<ObjManager>.Instance.MainPlayer.GUID)
            {
                nOffset = 1;
            }
        }

        for (int i = 0; i < (vCurRank.Count - nOffset); i++)
        {
            GameObject go = NGUITools.GetChild(m_RankGrid.gameObject, itemRoot03, m_RankTag_1);
            go.transform.Find("Id").GetComponent<UILabel>().text = (i + 1).ToString();
            go.transform.Find("Name").GetComponent<UILabel>().text = vCurRank[i].StrParam1;
            // Ranks 1 to 3 get badges Num1 to Num3. From rank 4 onward the background alternates:
            // i = 3 (rank 4) gets BG1 and i = 4 (rank 5) gets BG2.
            if (i + 1 == 1)
            {
                go.transform.Find("Num1").gameObject.SetActive(true);
            }
            else if (i + 1 == 2)
            {
                go.transform.Find("Num2").gameObject.SetActive(true);
            }
            else if (i + 1 == 3)
            {
                go.transform.Find("Num3").gameObject.SetActive(true);
            }
            else
            {
                if (i % 2 == 1)
                {
                    go.transform.Find("BG1").gameObject.SetActive(true);
                }
                else
                {
                    go.transform.Find("BG2").gameObject.SetActive(true);
                }
            }

            // The value column depends on the type. Types 4, 5 and 10 read LongParam1, mount and
            // wing read IntParam1 as a table id, and every other type prints IntParam1.
            switch (nIndex)
            {
                case (int)EKaiFuPaiHang_Type.EType_Level:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = Utils.GetLvlString(vCurRank[i].IntParam1) + Utils.Ji;
                    break;
                case (int)EKaiFuPaiHang_Type.EType_StarSoul:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].IntParam1.ToString();
                    break;
                case (int)EKaiFuPaiHang_Type.EType_Diamonds:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].IntParam1.ToString();
                    break;
                case (int)EKaiFuPaiHang_Type.EType_Combat:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].LongParam1.ToString();
                    break;
                case (int)EKaiFuPaiHang_Type.EType_ShenShou:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].LongParam1.ToString();
                    break;
                case (int)EKaiFuPaiHang_Type.EType_Mount:
                    // When the pet row is missing, this row keeps whatever Lvl text the pooled
                    // object already had.
                    FB_PetBase vPetNode = FB_PetBaseProvider.Instance.GetDataById(vCurRank[i].IntParam1);
                    if (vPetNode != null)
                    {
                        go.transform.Find("Lvl").GetComponent<UILabel>().text = vPetNode.Step + StrDictionary.GetClientDictionaryString(1662355) + vPetNode.Level + Utils.Ji;
                    }
                    break;
                case (int)EKaiFuPaiHang_Type.EType_Wing:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].IntParam1.ToString();
                    // The raw id written above is replaced by the wing's name when the row exists.
                    // FloorLevel 1 additionally appends the suffix 一星.
                    FB_WingBase vWingNode = FB_WingBaseProvider.Instance.GetDataById(vCurRank[i].IntParam1);
                    if (vWingNode != null)
                    {
                        //一阶一星的显示，如#{1}阶#{s2}星的"一阶"可以不显示
                        if (vWingNode.FloorLevel == 1)
                        {
                            go.transform.Find("Lvl").GetComponent<UILabel>().text = vWingNode.Name + "一星";
                        }
                        else
                        {
                            go.transform.Find("Lvl").GetComponent<UILabel>().text = vWingNode.Name;
                        }
                    }
                    break;
                case (int)EKaiFuPaiHang_Type.EType_ShenWen:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].IntParam1.ToString();
                    break;
                case (int)EKaiFuPaiHang_Type.EType_CombatPet:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].IntParam1.ToString();
                    break;
                case (int)EKaiFuPaiHang_Type.EType_Combat2:
                    go.transform.Find("Lvl").GetComponent<UILabel>().text = vCurRank[i].LongParam1.ToString();
                    break;
                default:
                    break;
            }

            go.SetActive(true);
        }

        // Sets the column header text for the current type. Section "2" of the header is always
        // hidden here.
        m_RankInfo.transform.Find("1").gameObject.SetActive(true);
        m_RankInfo.transform.Find("2").gameObject.SetActive(false);
        switch (nIndex)
        {
            case (int)EKaiFuPaiHang_Type.EType_Level:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669179);
                break;
            case (int)EKaiFuPaiHang_Type.EType_StarSoul:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669181);
                break;
            case (int)EKaiFuPaiHang_Type.EType_Diamonds:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669183);
                break;
            case (int)EKaiFuPaiHang_Type.EType_Combat:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669182);
                break;
            case (int)EKaiFuPaiHang_Type.EType_ShenShou:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669300);
                break;
            case (int)EKaiFuPaiHang_Type.EType_Mount:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669180);
                break;
            case (int)EKaiFuPaiHang_Type.EType_Wing:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669299);
                break;
            case (int)EKaiFuPaiHang_Type.EType_ShenWen:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669297);
                break;
            case (int)EKaiFuPaiHang_Type.EType_CombatPet:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669298);
                break;
            case (int)EKaiFuPaiHang_Type.EType_Combat2:
                m_RankInfo.transform.Find("1/Lvl").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1669182);
                break;
            default:
                break;
        }

        m_RankInfo.transform.Find("MyRank/1/Num1").gameObject.SetActive(false);
        m_RankInfo.transform.Find("MyRank/1/Num2").gameObject.SetActive(false);
        m_RankInfo.transform.Find("MyRank/1/Num3").gameObject.SetActive(false);

        m_RankInfo.transform.Find("MyRank/2/Num1").gameObject.SetActive(false);
        m_RankInfo.transform.Find("MyRank/2/Num2").gameObject.SetActive(false);
        m_RankInfo.transform.Find("MyRank/2/Num3").gameObject.SetActive(false);

        // Outside the ranked range (absent, or zero-based 50 or more), the not-ranked string is
        // shown in place of a number. In both branches MyRank/1 is hidden and MyRank/2 is shown.
        if (MyRank == -1 || MyRank >= 50)
        {
            m_RankInfo.transform.Find("MyRank/1").gameObject.SetActive(false);
            m_RankInfo.transform.Find("MyRank/2").gameObject.SetActive(true);
            m_RankInfo.transform.Find("MyRank/2/Label1").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(1662375);
            m_RankInfo.transform.Find("MyRank/2/Name").GetComponent<UILabel>().text = Singleton<ObjManager>.Instance.MainPlayer.BaseAttr.RoleName;

            m_RankInfo.transform.Find("MyRank/1/Rank").GetComponent<UILabel>().text = MyRankStr;
        }
        else
        {
            m_RankInfo.transform.Find("MyRank/1").gameObject.SetActive(false);
            m_RankInfo.transform.Find("MyRank/2").gameObject.SetActive(true);
            // MyRank 0, 1 and 2 map to badges Num1, Num2 and Num3.
            if (MyRank < 3)
            {
                m_RankInfo.transform.Find("MyRank/2/Num" + (MyRank + 1)).gameObject.SetActive(true);
            }

            m_RankInfo.transform.Find("MyRank/2/Label1").GetComponent<UILabel>().text = (MyRank + 1).ToString();
            m_RankInfo.transform.Find("MyRank/2/Name").GetComponent<UILabel>().text = Singleton<ObjManager>.Instance.MainPlayer.BaseAttr.RoleName;

            m_RankInfo.transform.Find("MyRank/1/Rank").GetComponent<UILabel>().text = MyRankStr;
        }

        UIAnimationUtil.AddPopUIAnimation(OpenUIAniType.OPEN_UP_AND_DOWN, m_RankInfo, false);

        // Repositioning after the rows are activated lays out only the rows just drawn. The scroll
        // view then returns to the top.
        m_RankGrid.Reposition();
        m_RankScrollView.ResetPosition();
    }

    /// <summary>
    /// Redraws the reward tiers of contest nIndex in two loops. The first loop draws the first
    /// claimable tier at the top. The second loop draws the others, reusing the nTagStage and
    /// CanOpenIndexId values that the first loop left behind.
    /// </summary>
    public void UpdateTagList(int Stage = -1)
    {
        NGUITools.HideChildren(m_Grid, itemRoot04);

        FB_KaiFuPaiHang vNode = FB_KaiFuPaiHangProvider.Instance.GetDataById(nIndex);
        if (vNode == null)
        {
            return;
        }

        nTagStage = -1;
        for (int i = 0; i < vNode.TypeListLength; i++)
        {
            var vTab = FB_KaiFuPaiHangTypeProvider.Instance.GetDataById(vNode.GetTypeList(i));
            if (vTab != null)
            {
                // With IsUpdateIndex true, this call can set CanOpenIndexId and nTagStage. With
                // Stage -1 the displayed stage is forced to -1 afterwards, so the first loop draws
                // nothing.
                int dwStage = GetTagStage(vTab);

                if (-1 == Stage)
                {
                    dwStage = -1;
                }

                // Example with tiers 301, 302 and 303 where the player meets the goals of 302 and
                // 303: 301 is NoDaCheng, and 302 becomes CanOpen, setting CanOpenIndexId to 302
                // and drawing 302 here. If the claim bit of the type is set, the tier is drawn as
                // Opened.
                if (dwStage == (int)EKaiFuPaiHang_Stage.EType_CanOpen)
                {
                    if (BitOperator.GetBitFlag(GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDID_KaiFuPaiHangBossIndex), vTab.ID / 100))
                    {
                        dwStage = (int)EKaiFuPaiHang_Stage.EType_Opened;
                    }

                    GameObject go = NGUITools.GetChild(m_Grid.gameObject, itemRoot04, m_Tag);
                    CheckAndAddComp<KaiFuActivityTag>(go, true).Init(vTab, dwStage);
                    break;
                }
            }
        }

        for (int i = 0; i < vNode.TypeListLength; i++)
        {
            var vTab = FB_KaiFuPaiHangTypeProvider.Instance.GetDataById(vNode.GetTypeList(i));
            if (vTab != null)
            {
                // IsUpdateIndex false keeps CanOpenIndexId fixed. nTagStage is already CanOpen
                // from the first loop, so in the example above 303 comes back as DaCheng and 301
                // as NoDaCheng.
                int dwStage = GetTagStage(vTab, false);

                // Tiers with an ID above the claimable one are shown as reached. InitPanel sets
                // CanOpenIndexId to int.MaxValue beforehand, so with no claimable tier none is.
                if (CanOpenIndexId < vTab.ID)
                {
                    dwStage = (int)EKaiFuPaiHang_Stage.EType_DaCheng;
                }
                if (-1 == Stage)
                {
                    dwStage = -1;
                }

                // Skips the tier already drawn by the first loop.
                if (vTab.ID != CanOpenIndexId)
                {
                    GameObject go = NGUITools.GetChild(m_Grid.gameObject, itemRoot04, m_Tag);
                    CheckAndAddComp<KaiFuActivityTag>(go, true).Init(vTab, dwStage);
                }
            }
        }
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    public void OnClickHelp()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_OPEN_UI);

        // The help text stores line breaks as the two characters backslash and n, which are turned
        // into real newlines here.
        HelpTipsUI.OpenWaitBox(StrDictionary.GetClientDictionaryString(13002).Replace("\\n", "\n"), StrDictionary.GetClientDictionaryString(13001));
    }

    /// <summary>
    /// Recomputes the countdown for the current tab. Tabs without an FB_KaiFuPaiHang row, such as 0
    /// and 11, keep the EndTime left by the last ranking tab.
    /// </summary>
    public override void Update()
    {
        // The open date is cut to midnight, so contest windows are counted in whole days from the
        // start of that day.
        DateTime vTimingData = new DateTime(GameManager.gameManager.ServerCfg.ServerOpenDate.Year, GameManager.gameManager.ServerCfg.ServerOpenDate.Month, GameManager.gameManager.ServerCfg.ServerOpenDate.Day);
        FB_KaiFuPaiHang vNode = FB_KaiFuPaiHangProvider.Instance.GetDataById(nIndex);
        if (null != vNode)
        {
            EndTime = vTimingData.AddDays(vNode.EndDays);
        }

        // CurServerTime is multiplied by 10000, the number of DateTime ticks in one millisecond.
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (EndTime > curTime)
        {
            TimeSpan ts = EndTime - curTime;

            if (m_lastSecond != ts.Seconds)
            {
                StringBuilder sb = MyStrBuilder.Get();

                // Only the largest non-zero unit and the units below it are shown. For example, 0
                // days, 2 hours, 5 minutes and 9 seconds renders as 2 Hour 5 Minute 9 Second, with
                // the Utils unit strings between the numbers.
                if (ts.Days != 0)
                {
                    sb.Append(ts.Days);
                    sb.Append(Utils.Day);
                    sb.Append(ts.Hours);
                    sb.Append(Utils.Hour);
                    sb.Append(ts.Minutes);
                    sb.Append(Utils.Minute);
                    sb.Append(ts.Seconds);
                    sb.Append(Utils.Second);
                }
                else if (ts.Hours != 0)
                {
                    sb.Append(ts.Hours);
                    sb.Append(Utils.Hour);
                    sb.Append(ts.Minutes);
                    sb.Append(Utils.Minute);
                    sb.Append(ts.Seconds);
                    sb.Append(Utils.Second);
                }
                else if (ts.Minutes != 0)
                {
                    sb.Append(ts.Minutes);
                    sb.Append(Utils.Minute);
                    sb.Append(ts.Seconds);
                    sb.Append(Utils.Second);
                }
                else
                {
                    sb.Append(ts.Seconds);
                    sb.Append(Utils.Second);
                }

                string str = sb.ToString();

                MyStrBuilder.Recycle(sb);

                m_TimeLabel.text = str;

                m_lastSecond = ts.Seconds;
            }
        }
        else
        {
            // Once the end time has passed, the label shows the ended text on every frame.
            m_TimeLabel.text = StrDictionary.GetClientDictionaryString(1667049);
        }
    }

    /// <summary>
    /// The window runs from open date + OpenDay up to, but not including, open date + EndDays. For
    /// example, with OpenDay 2 and EndDays 4, days 0 and 1 are NoOpen, days 2 and 3 are Opening and
    /// day 4 onward is NoOpening. Without a row, the window is the open day itself.
    /// </summary>
    public int GetTagStage(int value)
    {
        int stage = -1;
        DateTime vCurTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        DateTime vTimingData = new DateTime(GameManager.gameManager.ServerCfg.ServerOpenDate.Year, GameManager.gameManager.ServerCfg.ServerOpenDate.Month, GameManager.gameManager.ServerCfg.ServerOpenDate.Day);
        DateTime vOpenTime = vTimingData;
        DateTime vEndTime = vOpenTime.AddDays(1);
        FB_KaiFuPaiHang vTab = FB_KaiFuPaiHangProvider.Instance.GetDataById(value);
        if (null != vTab)
        {
            vOpenTime = vTimingData.AddDays(vTab.OpenDay);
            vEndTime = vTimingData.AddDays(vTab.EndDays);
        }

        if (vCurTime >= vEndTime)
        {
            stage = (int)EKaiFuPaiHang_Stage.EType_NoOpening;
        }
        else if (vCurTime >= vOpenTime && vCurTime < vEndTime)
        {
            stage = (int)EKaiFuPaiHang_Stage.EType_Opening;
        }
        else
        {
            stage = (int)EKaiFuPaiHang_Stage.EType_NoOpen;
        }
        return stage;
    }
    /// <summary>
    /// Tier ID / 100 selects the contest. MyRank and vCurRank must come from that contest's data,
    /// which InitPanel ensures.
    /// </summary>
    public int GetTagStage(FB_KaiFuPaiHangType vTab, bool IsUpdateIndex = true)
    {
        int stage = GetTagStage(vTab.ID / 100);

        // While the contest is unknown (-1), not open yet or still running, no reward check
        // applies and the contest stage is returned as it is.
        if (-1 == stage || (int)EKaiFuPaiHang_Stage.EType_NoOpen == stage || (int)EKaiFuPaiHang_Stage.EType_Opening == stage)
        {
            nTagStage = stage;
            return stage;
        }

        // A player absent from the ranking meets no tier. This return leaves nTagStage unchanged.
        if (MyRank == -1)
        {
            return (int)EKaiFuPaiHang_Stage.EType_NoDaCheng;
        }

        // Widened to long so that the power-style types 4, 5 and 10 can use LongParam1 while the
        // other types use IntParam1.
        long nData = vCurRank[MyRank].IntParam1;
        if (vTab.ID / 100 == (int)EKaiFuPaiHang_Type.EType_ShenShou || vTab.ID / 100 == (int)EKaiFuPaiHang_Type.EType_Combat || vTab.ID / 100 == (int)EKaiFuPaiHang_Type.EType_Combat2)
        {
            nData = vCurRank[MyRank].LongParam1;
        }
        int nGoal;

        // A tier whose ID ends in 6 is checked against goal index 1, and every other tier against
        // goal 0. For example, 306 uses goal 1 and 305 uses goal 0.
        int nOffset = vTab.ID % 10;
        if (nOffset == 6)
        {
            nGoal = vTab.GetGoalList(1);
        }
        else
        {
            nGoal = vTab.GetGoalList(0);
        }

        // PaiHangIndex -1 means there is no rank limit. Otherwise the zero-based MyRank must be
        // below it, so a limit of 10 admits ranks 1 to 10.
        bool bInRank = vTab.PaiHangIndex == -1 || MyRank < vTab.PaiHangIndex;

        if (bInRank && nData >= nGoal)
        {
            if (IsUpdateIndex == true) CanOpenIndexId = vTab.ID;
            stage = (int)EKaiFuPaiHang_Stage.EType_CanOpen;
        }
        else
        {
            stage = (int)EKaiFuPaiHang_Stage.EType_NoDaCheng;
        }

        // Once an earlier tier in this pass has been claimable, a later met tier shows as DaCheng.
        // If the contest's claim bit is set, any met tier shows as Opened.
        if (nTagStage == (int)EKaiFuPaiHang_Stage.EType_CanOpen)
        {
            if (stage == (int)EKaiFuPaiHang_Stage.EType_CanOpen)
                stage = (int)EKaiFuPaiHang_Stage.EType_DaCheng;
            if (BitOperator.GetBitFlag(GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDID_KaiFuPaiHangBossIndex), vTab.ID / 100))
            {
                if (stage != (int)EKaiFuPaiHang_Stage.EType_NoDaCheng)
                {
                    stage = (int)EKaiFuPaiHang_Stage.EType_Opened;
                }
            }
        }
        else
        {
            // Records CanOpen, the only value other than NoDaCheng that can reach this point, so
            // later tiers in the pass are demoted.
            if (stage != (int)EKaiFuPaiHang_Stage.EType_NoDaCheng)
            {
                nTagStage = stage;
            }
        }

        return stage;
    }

    /// <summary>
    /// Linear search by GUID that returns the first match, or -1 when the list is empty or has no
    /// match.
    /// </summary>
    public int GetMyRank()
    {
        int nRank = -1;
        for (int x = 0; x < vCurRank.Count; x++)
        {
            if (vCurRank[x].Guid == Singleton<ObjManager>.Instance.MainPlayer.GUID)
            {
                nRank = x;
                break;
            }
        }
        return nRank;
    }

    public void UpdateRankInfo()
    {
        // Three cases: absent (-1), zero-based 50 or more, and otherwise the 1-based rank, so
        // MyRank 4 shows 5.
        if (MyRank == -1)
        {
            m_MyRank.text = StrDictionary.GetClientDictionaryString(1669184);
        }
        else if (MyRank >= 50)
        {
            m_MyRank.text = StrDictionary.GetClientDictionaryString(1669185);
        }
        else
        {
            m_MyRank.text = StrDictionary.GetClientDictionaryString(1669186, MyRank + 1);
        }

        // Each type sets its caption and the player's value, reading the same parameter as the
        // ShowRank rows. An absent player gets the not-ranked string.
        switch (nIndex)
        {
            case (int)EKaiFuPaiHang_Type.EType_Level:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669187);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = Utils.GetLvlString(vCurRank[MyRank].IntParam1) + Utils.Ji;
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_StarSoul:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669189);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = vCurRank[MyRank].IntParam1.ToString();
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_Diamonds:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669191);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = vCurRank[MyRank].IntParam1.ToString();
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_Combat:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669192);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = vCurRank[MyRank].LongParam1.ToString();
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_ShenShou:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669302);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = vCurRank[MyRank].LongParam1.ToString();
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_Mount:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669188);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    // When the pet row is missing, m_MyInfo keeps its earlier text, and that text
                    // is also copied into MyRankStr.
                    FB_PetBase vPetNode = FB_PetBaseProvider.Instance.GetDataById(vCurRank[MyRank].IntParam1);
                    if (vPetNode != null)
                    {
                        m_MyInfo.text = vPetNode.Step + StrDictionary.GetClientDictionaryString(1662355) + vPetNode.Level + Utils.Ji;
                    }
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_Wing:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669190);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    FB_WingBase vWingNode = FB_WingBaseProvider.Instance.GetDataById(vCurRank[MyRank].IntParam1);
                    if (vWingNode != null)
                    {
                        //一阶一星的显示，如#{1}阶#{2}星的"一阶"可以不显示
                        if (vWingNode.FloorLevel == 1)
                        {
                            m_MyInfo.text = vWingNode.Name + "一星";
                        }
                        else
                        {
                            m_MyInfo.text = vWingNode.Name;
                        }
                    }
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_ShenWen:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669303);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = vCurRank[MyRank].IntParam1.ToString();
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_CombatPet:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669301);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = vCurRank[MyRank].IntParam1.ToString();
                }
                break;
            case (int)EKaiFuPaiHang_Type.EType_Combat2:
                m_MyInfoTips.text = StrDictionary.GetClientDictionaryString(1669192);
                if (MyRank == -1)
                {
                    m_MyInfo.text = StrDictionary.GetClientDictionaryString(1669184);
                }
                else
                {
                    m_MyInfo.text = vCurRank[MyRank].LongParam1.ToString();
                }
                break;
            default:
                break;
        }

        // ShowRank reads MyRankStr, so UpdateRankInfo must run before the rank list is expanded.
        MyRankStr = m_MyInfo.text;
        m_Info.SetActive(true);
    }

    public void SetIndex(int value)
    {
        nIndex = value;
    }

    /// <summary>
    /// go.name is the tab number. A visible IsLock child means the contest has not opened yet, and
    /// the tip window then receives that number once it has loaded.
    /// </summary>
    public void OnClickTag(GameObject go)
    {
        // 是否开启
        if (go.transform.Find("IsLock").gameObject.activeSelf)
        {
            UIManager.ShowUI(UIInfo.KaiFuActivityTip,
                (bool bSync, object[] param) =>
                {
                    CEventManager.Instance.FireEvent(EEventType.Event_OpenKaiFuActivityTip, int.Parse(go.name));
                }
            );
        }
        else
        {
            List<SMDKaiFuPaiHangRankData> vLst = GameManager.gameManager.PlayerDataPool.GetKaiFuPaiHangRank();
            // 选中标签
            int nIndex = int.Parse(go.name);

            // The rank for tab n sits at pooled position n − 1, so tab 7 needs at least 7 cached
            // lists. No network request is sent; the data cached in PlayerDataPool is used.
            if (nIndex <= vLst.Count)
            {
                SetIndex(nIndex);
                InitPanel(vLst[nIndex - 1], true);
                // Resolves to the parameterless overload, which refreshes the lock icons, because
                // C# prefers the candidate that needs no default arguments. The tier list itself
                // was already redrawn by InitPanel.
                UpdateTagList();
                CEventManager.Instance.FireEvent(EEventType.Event_SetGetPathItemTuiJianState, !CheckCurZheKouShopIsSellOut());
            }
            else
            {
                Debug.LogError(string.Format("KaiFuActivityUI index:{0}, lstCount:{1}", nIndex, vLst.Count));
            }

        }
        // 点击标签音效
        GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_CLICK);
    }

    // 检查当前开服排行榜的折扣商店是否已经售罄
    private bool CheckCurZheKouShopIsSellOut()
    {
        DateTime vTimingData = new DateTime(GameManager.gameManager.ServerCfg.ServerOpenDate.Year,
            GameManager.gameManager.ServerCfg.ServerOpenDate.Month,
            GameManager.gameManager.ServerCfg.ServerOpenDate.Day);
        DateTime timeBegin;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        TimeSpan timeToBegin;

        List<FB_ZheKouShangDian> vLst = FB_ZheKouShangDianProvider.Instance.ListData;

        for (int i = 0; i < vLst.Count; i++)
        {
            timeBegin = vTimingData.AddDays(vLst[i].KaiFuPaiHangId);
            if (timeBegin > curTime)
            {
                timeToBegin = timeBegin - curTime;
                if (timeToBegin.Days == 0)
                {
                    SMDZheKouShangDianUnit vBuyData = GameManager.gameManager.PlayerDataPool.GetZheKouShangDianUnit(vLst[i].ID);
                    if (vBuyData == null || vBuyData.BuyCount != vLst[i].MaxCount)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Switches to tab 0 without calling InitPanel, so vCurRank and MyRank keep the last ranking's
    /// data. UpdateRightList then swaps in the first-kill panel.
    /// </summary>
    public void OnClickBossFirstKillTag()
    {
        FB_FunctionBase vData = FB_FunctionBaseProvider.Instance.GetDataById((int)EFunctionId.EFID_BossFirstKill);
        if (vData == null)
            return;

        // 取消新图标显示
        if (vData.MFId >= 400 && vData.MFId <= 799 && vData.IsShowNewIcon
            && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)vData.MFId))
        {
            CG_CancelNewIcon_Ask vNetData = new CG_CancelNewIcon_Ask();
            vNetData.MFId = vData.MFId;
            NetworkSystem.Instance.SendMessage(vNetData);
        }

        SetIndex(0);
        // 默认显示页签上的按钮
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateBossFirstKill);
        UpdateRightList(true);

        GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_CLICK);
    }

    /// <summary>
    /// Refreshes only the lock icons of tabs 1 to 10, using the same date stages as Init.
    /// </summary>
    private void UpdateTagList()
    {
        Transform vTransform = m_TypeList.transform;
        for (int i = 1; i < (int)EKaiFuPaiHang_Type.EType_Max; i++)
        {
            switch (GetTagStage(i))
            {
                // 没开放
                case (int)EKaiFuPaiHang_Stage.EType_NoOpen:
                    vTransform.Find(i + "/IsLock").gameObject.SetActive(true);
                    break;
                // 正在开放
                case (int)EKaiFuPaiHang_Stage.EType_Opening:
                    vTransform.Find(i + "/IsLock").gameObject.SetActive(false);
                    break;
                // 结束
                case (int)EKaiFuPaiHang_Stage.EType_NoOpening:
                    vTransform.Find(i + "/IsLock").gameObject.SetActive(false);
                    break;
            }
        }
    }

    // 点击充值有礼tab回调
    private void RechargeGiftTabClick()
    {
        // Below the level gate, a tip is shown and the tab is not changed. The lock icon is
        // refreshed in both cases.
        if(!BRechargeGiftOpen())
        {
            MessageTipManager.ShowTips(30040100);
        }
        else
        {
            SetIndex(11);
            // 默认显示页签上的按钮
            UpdateRightList(true);
            // 更新充值礼包界面
            CEventManager.Instance.FireEvent(EEventType.Event_UpdateRechargeModel);

            GameManager.gameManager.SoundManager.PlaySoundEffect(SoundConst.SOUND_CLICK);
        }

        SetRechargeTagLockState();
    }

    // 充值有礼标签锁的状态
    private void SetRechargeTagLockState()
    {
        // The null-conditional call tolerates a tag without an IsLock child.
        m_RechargeGiftTag.transform.Find("IsLock")?.gameObject.SetActive(!BRechargeGiftOpen());
    }

    // 显示充值有礼红点
    private void ShowRechargeRedPoint()
    {
        bool isShow = GameManager.gameManager.UpAndRedPointManager.CheckRechargeGiftRedPoint();
        m_RechargeGiftTag.transform.Find("RedPoint")?.gameObject.SetActive(isShow);
    }

    private bool BRechargeGiftOpen()
    {
        // The recharge gift tab opens at player level 40 or above.
        return GameManager.gameManager.PlayerDataPool.AttrData.Level >= 40;
    }
}
