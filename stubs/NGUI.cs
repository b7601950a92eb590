// Stand-in for the NGUI toolkit, with the game's own additions to it (EventDelegate with a
// GameObject, NGUITools.GetChild/HideChild/HideChildren). It keeps texts, clicks and the node
// tree; there are no pixels, so placing widgets does nothing.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : Component
{
    public string text = "";
}

public class UIButton : Component
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // What the input system calls when the button is clicked.
    public void OnClick()
    {
        foreach (EventDelegate vDelegate in onClick.ToArray())
        {
            vDelegate.Execute();
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();
    public delegate void CallbackWithGO(GameObject go);

    private readonly Callback m_Callback;
    private readonly CallbackWithGO m_CallbackWithGO;
    private readonly GameObject m_Param;

    public EventDelegate(Callback call)
    {
        m_Callback = call;
    }

    public EventDelegate(CallbackWithGO call, GameObject go)
    {
        m_CallbackWithGO = call;
        m_Param = go;
    }

    public void Execute()
    {
        if (m_Callback != null)
        {
            m_Callback();
        }
        else
        {
            m_CallbackWithGO(m_Param);
        }
    }
}

public class UIGrid : Component
{
    public List<Transform> GetChildList()
    {
        List<Transform> vList = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            vList.Add(transform.GetChild(i));
        }
        return vList;
    }

    // Places the children in pixels: nothing to do without a renderer.
    public void Reposition()
    {
    }
}

public class UIScrollView : Component
{
    // Scrolls back to the start in pixels: nothing to do without a renderer.
    public void ResetPosition()
    {
    }
}

public static class NGUITools
{
    // An inactive child of pool reused, else a copy of template; moved under parent and active.
    public static GameObject GetChild(GameObject parent, GameObject pool, GameObject template)
    {
        GameObject go = null;
        for (int i = 0; i < pool.transform.childCount && go == null; i++)
        {
            if (!pool.transform.GetChild(i).gameObject.activeSelf)
            {
                go = pool.transform.GetChild(i).gameObject;
            }
        }
        if (go == null)
        {
            go = Object.Instantiate(template);
        }
        go.transform.SetParent(parent.transform);
        go.SetActive(true);
        return go;
    }

    public static void HideChild(GameObject pool, GameObject child)
    {
        child.transform.SetParent(pool.transform);
        child.SetActive(false);
    }

    public static void HideChildren(UIGrid grid, GameObject pool)
    {
        foreach (Transform vChild in grid.GetChildList())
        {
            HideChild(pool, vChild.gameObject);
        }
    }
}
