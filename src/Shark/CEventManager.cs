/*
 * A process-wide event bus keyed by EEventType. Each type keeps a list of handlers as Delegate, in
 * registration order. A fire walks a copy of that list, so a handler that registers or unregisters
 * during the fire changes only later fires. Each fire invokes only the handlers that can be cast
 * to its delegate type: the parameterless FireEvent passes over Action<T> handlers, and
 * FireEvent<T> passes over Action handlers and any others that are not Action<T>.
 */
using System;
using System.Collections.Generic;

namespace Shark
{
    public enum EEventType
    {
        Event_UpdateKaiFuActivity,              // 开服排行榜数据到达
        Event_UpdateKaiFuPaiHangRedPoint,       // 关闭某个开服排行标签的红点
        Event_OpenKaiFuActivityTip,             // 打开未开放排行的提示
        Event_OpenKaiFuActivityZheKouShop,      // 打开开服排行折扣商店
        Event_SetGetPathItemTuiJianState,       // 获取途径的推荐状态
        Event_UpdateBossFirstKill,              // 刷新首杀榜
        Event_UpdateBossFirstKillTabRedPoint,   // 首杀榜标签红点
        Event_UpdateRechargeModel,              // 刷新充值有礼界面
        Event_ShowRechargeRedPoint,             // 充值有礼红点
    }

    public class CEventManager
    {
        public static readonly CEventManager Instance = new CEventManager();

        private readonly Dictionary<EEventType, List<Delegate>> m_dicEvent = new Dictionary<EEventType, List<Delegate>>();

        public void RegisterEvent(EEventType eType, Action handler)
        {
            Register(eType, handler);
        }

        public void RegisterEvent<T>(EEventType eType, Action<T> handler)
        {
            Register(eType, handler);
        }

        public void UnRegisterEvent(EEventType eType, Action handler)
        {
            UnRegister(eType, handler);
        }

        public void UnRegisterEvent<T>(EEventType eType, Action<T> handler)
        {
            UnRegister(eType, handler);
        }

        public void FireEvent(EEventType eType)
        {
            foreach (Delegate vHandler in GetHandlers(eType))
            {
                (vHandler as Action)?.Invoke();
            }
        }

        public void FireEvent<T>(EEventType eType, T param)
        {
            foreach (Delegate vHandler in GetHandlers(eType))
            {
                (vHandler as Action<T>)?.Invoke(param);
            }
        }

        /// <summary>
        /// Duplicates are not checked: a handler registered twice is stored twice and runs twice
        /// per fire.
        /// </summary>
        private void Register(EEventType eType, Delegate handler)
        {
            if (!m_dicEvent.ContainsKey(eType))
            {
                m_dicEvent[eType] = new List<Delegate>();
            }
            m_dicEvent[eType].Add(handler);
        }

        private void UnRegister(EEventType eType, Delegate handler)
        {
            if (m_dicEvent.ContainsKey(eType))
            {
                // List.Remove drops the first equal delegate. Delegates for the same method and
                // target compare equal, so a fresh method group matches the one registered. A
                // handler that was never registered is ignored.
                m_dicEvent[eType].Remove(handler);
            }
        }

        private Delegate[] GetHandlers(EEventType eType)
        {
            // An event type with no registrations yields an empty array, so firing it does
            // nothing.
            return m_dicEvent.ContainsKey(eType) ? m_dicEvent[eType].ToArray() : new Delegate[0];
        }
    }
}
