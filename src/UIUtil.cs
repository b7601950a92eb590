/*
 * Console versions of on-screen helpers: a tip logs its dictionary text, and the pop-up animation
 * only activates the node. An unknown dictionary id logs an empty line, because the lookup returns
 * an empty string.
 */
using UnityEngine;

// 屏幕上的提示：没有渲染，打印到控制台
public static class MessageTipManager
{
    public static void ShowTips(int nDictionaryId)
    {
        Debug.Log(StrDictionary.GetClientDictionaryString(nDictionaryId));
    }
}

public enum OpenUIAniType
{
    OPEN_UP_AND_DOWN,
}

public static class UIAnimationUtil
{
    // 显示 go 并播放弹出动画（不渲染，故只显示）
    public static void AddPopUIAnimation(OpenUIAniType eType, GameObject go, bool bReset)
    {
        go.SetActive(true);
    }
}
