/*
 * Shows one acquisition path's name on this node's label and shows or hides its TuiJian child when
 * Event_SetGetPathItemTuiJianState fires. Awake registers SetTuiJianState and OnDestroy
 * unregisters the same method.
 */
using Shark;

// 推荐的获取途径：显示途径名称，推荐标记跟随 Event_SetGetPathItemTuiJianState
public class GetPathItem : ComponentBase
{
    public override void Awake()
    {
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_SetGetPathItemTuiJianState, SetTuiJianState);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        CEventManager.Instance.UnRegisterEvent<bool>(EEventType.Event_SetGetPathItemTuiJianState, SetTuiJianState);
    }

    public void InitItem(FB_GetPathBase vPath, int nItemId)
    {
        GetComponent<UILabel>().text = vPath.Name;
    }

    private void SetTuiJianState(bool bShow)
    {
        transform.Find("TuiJian").gameObject.SetActive(bShow);
    }
}
