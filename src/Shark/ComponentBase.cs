/*
 * Base class for the UI components, plus AttributeList and a Singleton holder. The lifecycle
 * methods are empty virtuals that UIManager and CheckAndAddComp call. A component joins a static
 * timer list through CreateUpdateTimer and leaves it in OnDestroy. RunTimers gets each frame's
 * milliseconds from GameManager.Update, adds them to each component's elapsed time and calls
 * Update once the interval is reached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shark
{
    public enum UpdateTimerType
    {
        OneThousand = 1000,     // 每 1000 毫秒
    }

    // 界面组件基类：生命周期由 UIManager 与 CheckAndAddComp 调用，定时器由每帧的 RunTimers 驱动
    public class ComponentBase : Component
    {
        private static readonly List<ComponentBase> m_lstTimerComp = new List<ComponentBase>();

        private int m_nTimerInterval;
        private long m_nTimerElapsed;

        public virtual void Awake()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void OnDestroy()
        {
            // An override of OnDestroy that does not call the base leaves the component in the
            // timer list, so its Update keeps running after its UI is closed.
            m_lstTimerComp.Remove(this);
        }

        public virtual void Update()
        {
        }

        // 组件存活期间，每过 eType 毫秒的帧时间调用一次 Update
        protected void CreateUpdateTimer(UpdateTimerType eType)
        {
            m_nTimerInterval = (int)eType;
            m_nTimerElapsed = 0;
            // A second call adds a second entry for the same component, so each frame then adds
            // its delta to it twice.
            m_lstTimerComp.Add(this);
        }

        public static void RunTimers(long nDeltaMs)
        {
            // The loop walks a copy, so an Update that creates or removes timers does not disturb
            // the enumeration.
            foreach (ComponentBase vComp in m_lstTimerComp.ToArray())
            {
                vComp.m_nTimerElapsed += nDeltaMs;
                // Example: with an interval of 1000 and frames of 400 ms, elapsed goes 400, 800,
                // 1200, then Update runs once and elapsed resets to 0. The extra 200 ms is
                // dropped, and a 3000 ms frame still gives only one call.
                if (vComp.m_nTimerElapsed >= vComp.m_nTimerInterval)
                {
                    vComp.m_nTimerElapsed = 0;
                    vComp.Update();
                }
            }
        }

        protected AttributeList GetAttrList()
        {
            return GetComponent<AttributeList>();
        }

        // 返回 go 上的 T；没有时添加，bAwake 为 true 时执行其 Awake
        protected T CheckAndAddComp<T>(GameObject go, bool bAwake) where T : ComponentBase
        {
            T vComp = go.GetComponent<T>();
            if (vComp == null)
            {
                // Awake runs only for a newly added component and only when bAwake is true; a
                // component that already exists is returned unchanged.
                vComp = go.AddComponent<T>();
                if (bAwake)
                {
                    vComp.Awake();
                }
            }
            return vComp;
        }
    }

    // 界面布局中按顺序登记的节点、文本与按钮
    public class AttributeList : Component
    {
        public List<GameObject> m_lstGameObj = new List<GameObject>();
        public List<UILabel> m_lstLabel = new List<UILabel>();
        public List<UIButton> m_lstUIButton = new List<UIButton>();
    }

    public class Singleton<T> where T : new()
    {
        public static readonly T Instance = new T();
    }
}
