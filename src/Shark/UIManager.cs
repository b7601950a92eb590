/*
 * Opens and closes UIs under one static UIRoot node. ShowUI loads a layout from Resources, parents
 * it to UIRoot, records it under its UIInfo and adds and awakes the UIInfo's component. It calls
 * the callback with true whether or not the UI was already open. CloseUI runs OnDestroy on every
 * ComponentBase in the UI, hidden ones included, then detaches the UI. UIInfo does not override
 * equality, so the dictionary tells UIs apart by reference, through the static instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Shark
{
    public class UIInfo
    {
        public static readonly UIInfo KaiFuActivityUI = new UIInfo("KaiFuActivityUI", typeof(KaiFuActivityUI));
        public static readonly UIInfo KaiFuActivityTip = new UIInfo("KaiFuActivityTip", null);
        public static readonly UIInfo HelpTipsUI = new UIInfo("HelpTipsUI", typeof(HelpTipsUI));

        public readonly string Path;            // Resources 下的布局
        public readonly Type CompType;          // 挂在界面根节点上的组件，可为空

        public UIInfo(string sPath, Type vCompType)
        {
            Path = sPath;
            CompType = vCompType;
        }
    }

    public static class UIManager
    {
        public static readonly GameObject UIRoot = new GameObject("UIRoot");

        private static readonly Dictionary<UIInfo, GameObject> m_dicShowUI = new Dictionary<UIInfo, GameObject>();

        public static GameObject CreateEmptyNode(GameObject parent)
        {
            GameObject go = new GameObject("EmptyNode");
            go.transform.SetParent(parent.transform);
            return go;
        }

        // 加载界面布局放到 UI 根节点下，挂上组件（Awake）后回调；已打开的界面不重复打开
        public static void ShowUI(UIInfo info, Action<bool, object[]> callback = null)
        {
            if (!m_dicShowUI.ContainsKey(info))
            {
                GameObject go = Resources.Load<GameObject>(info.Path);
                go.transform.SetParent(UIRoot.transform);
                // The UI is recorded before Awake runs, so a ShowUI for the same info from inside
                // Awake finds it open and loads no second copy.
                m_dicShowUI[info] = go;
                if (info.CompType != null)
                {
                    ((ComponentBase)go.AddComponent(info.CompType)).Awake();
                }
            }
            callback?.Invoke(true, null);
        }

        // 界面及其下的组件执行 OnDestroy，再移除界面
        public static void CloseUI(UIInfo info)
        {
            GameObject go;
            if (m_dicShowUI.Remove(info, out go))
            {
                foreach (ComponentBase vComp in go.GetComponentsInChildren<ComponentBase>(true))
                {
                    vComp.OnDestroy();
                }
                // Destroy only detaches the node from UIRoot, so it leaves the screen tree.
                UnityEngine.Object.Destroy(go);
            }
        }
    }
}
