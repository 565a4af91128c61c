/*
 * Keeps, for each key of type ETYPE, one multicast DelegateDef.Handler built from every listener
 * added under that key. Adding first checks that any delegate already stored has the same runtime
 * type, then combines. Removing checks, subtracts, and drops the key once the chain is empty. Each
 * notify overload packs its arguments into an object array and invokes the chain. It logs any
 * exception instead of rethrowing and returns whether a handler was found. The type parameters on
 * the add and remove overloads are not used in their bodies, so every overload stores the same
 * Handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Scripts.Core.Message
{
    public class MessageHandlerDelegate<ETYPE>
    {
        /// <summary>
        /// A key maps to the combined chain of its handlers. endRemoveListener drops a key whose
        /// chain has become null, so no null entry is left after a removal.
        /// </summary>
        protected Dictionary<ETYPE, Delegate> m_eventTable = new Dictionary<ETYPE, Delegate>();

        public MessageHandlerDelegate()
        {
        }
        //清楚消息
        void cleanup()
        {
            this.m_eventTable.Clear();
        }
        //添加监听
        void beginAddListener(ETYPE type, Delegate listener)
        {
            // A new key gets a null slot first so the combine below can read the indexer without a
            // missing-key exception; null plus a handler yields just that handler.
            if (!m_eventTable.ContainsKey(type))
            {
                m_eventTable.Add(type, null);
            }

            Delegate d = m_eventTable[type];
            // Refuses to mix delegate types under one key, because the combine that follows needs
            // both sides to be the same delegate type.
            if (d != null && d.GetType() != listener.GetType())
            {
                throw new ListenerException(string.Format("Attempting to add listener with inconsistensignature for event type {0}. Current listeners have type {1} and listener being added has type {2}", type, d.GetType().Name, listener.GetType().Name));
            }
        }
        //移除监听
        void beginRemoveListener(ETYPE type, Delegate listener)
        {
            // A missing key gets a null slot, as in beginAddListener, which the removal leaves
            // null and endRemoveListener drops again.
            if (!m_eventTable.ContainsKey(type))
            {
                m_eventTable.Add(type, null);
            }
            else
            {
                Delegate d = m_eventTable[type];
                if (d == null)
                {
                    throw new ListenerException(string.Format("Attempting to remove listener with for eventtype \"{0}\" but current listener is null.", type));
                }
                else if (d.GetType() != listener.GetType())
                {
                    throw new ListenerException(string.Format("Attempting to remove listener withinconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", type, d.GetType().Name, listener.GetType().Name));
                }
            }
        }
        //消除事件类型
        void endRemoveListener(ETYPE type)
        {
            // The indexer does not fail here, because beginRemoveListener always leaves the key
            // present. The entry is null when the last handler was subtracted, or when the key was
            // just inserted for a removal.
            if (m_eventTable[type] == null)
            {
                m_eventTable.Remove(type);
            }
        }
        //消息派发
        void beginNotify(ETYPE type)
        {
        }

        //添加监听
        public void addListener(ETYPE type, DelegateDef.Handler handler)
        {
            // The check has to run before the combine. It creates the slot and throws before
            // anything is stored if the types clash.
            beginAddListener(type, handler);
            // Adding the same handler twice puts it in the chain twice, so it runs twice per
            // notify and needs two removals.
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] + handler;
        }
        //添加监听
        public void addListener<T>(ETYPE type, DelegateDef.Handler handler)
        {
            beginAddListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] + handler;
        }
        //添加监听
        public void addListener<T, U>(ETYPE type, DelegateDef.Handler handler)
        {
            beginAddListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] + handler;
        }
        //添加监听
        public void addListener<T, U, V>(ETYPE type, DelegateDef.Handler handler)
        {
            beginAddListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] + handler;
        }
        //添加监听
        public void addListener<T, U, V, K>(ETYPE type, DelegateDef.Handler handler)
        {
            beginAddListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] + handler;
        }
        //添加监听
        public void addListener<T, U, V, K, M>(ETYPE type, DelegateDef.Handler handler)
        {
            beginAddListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] + handler;
        }

        //移除监听
        public void removeListener(ETYPE type, DelegateDef.Handler handler)
        {
            // Throws if the key holds null or a delegate of another type. In that case the table
            // is left as it was.
            beginRemoveListener(type, handler);
            // Subtracting removes the last occurrence of handler from the chain. For a chain A+B,
            // removing B leaves A. Removing A then leaves null, and endRemoveListener deletes the
            // key. A handler that is not in the chain leaves the chain unchanged.
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] - handler;
            endRemoveListener(type);
        }
        //移除监听
        public void removeListener<T>(ETYPE type, DelegateDef.Handler handler)
        {
            beginRemoveListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] - handler;
            endRemoveListener(type);
        }
        //移除监听
        public void removeListener<T, U>(ETYPE type, DelegateDef.Handler handler)
        {
            beginRemoveListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] - handler;
            endRemoveListener(type);
        }
        //移除监听
        public void removeListener<T, U, V>(ETYPE type, DelegateDef.Handler handler)
        {
            beginRemoveListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] - handler;
            endRemoveListener(type);
        }
        //移除监听
        public void removeListener<T, U, V, K>(ETYPE type, DelegateDef.Handler handler)
        {
            beginRemoveListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] - handler;
            endRemoveListener(type);
        }
        //移除监听
        public void removeListener<T, U, V, K, M>(ETYPE type, DelegateDef.Handler handler)
        {
            beginRemoveListener(type, handler);
            m_eventTable[type] = (DelegateDef.Handler)m_eventTable[type] - handler;
            endRemoveListener(type);
        }

        //派发3个参数
        public bool notify3(ETYPE type, object obj1, object obj2)
        {
            // TryGetValue lets a key with no listeners return false without throwing.
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                // The as cast yields null for a delegate of another type, and that case also ends
                // in false.
                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        // Packs two elements, {obj1, obj2}, so the handler sees an array of length
                        // 2.
                        object[] param = new object[] { obj1, obj2 };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        // Only the stack trace is logged, not the message. An exception thrown by
                        // one handler also stops the rest of a multicast chain, so later listeners
                        // for this key do not run on this notify.
                        Debug.LogError(e.StackTrace);
                    }
                    // Returns true even when a handler threw, because true here means only that a
                    // handler was found.
                    return true;
                }
            }
            return false;
        }

        //派发2个参数
        public bool notify2(ETYPE type, object obj1)
        {
            // Same path as notify3, with a one-element array {obj1}.
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        object[] param = new object[] { obj1 };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }
                    return true;
                }
            }
            return false;
        }

        //派发
        public bool notify(ETYPE type)
        {
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        // Handlers receive an empty array, not null, so they can read param.Length
                        // safely.
                        object[] param = new object[] { };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }
                    return true;
                }
            }
            return false;
        }

        //派发
        public bool notify<T>(ETYPE type, T arg)
        {
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        // The generic argument is boxed into the object array, so handlers get it
                        // back as object and must cast it.
                        object[] param = new object[] { arg };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }
                    return true;
                }
            }
            return false;
        }
        //派发
        public bool notify<T, U>(ETYPE type, T arg1, U arg2)
        {
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        object[] param = new object[] { arg1, arg2 };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }
                    return true;
                }
            }
            return false;
        }
        //派发
        public bool notify<T, U, V>(ETYPE type, T arg1, U arg2, V arg3)
        {
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        // Arguments keep their call order in the array, so index 0 is arg1 and
                        // index 2 is arg3.
                        object[] param = new object[] { arg1, arg2, arg3 };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }
                    return true;
                }
            }
            return false;
        }
        //派发
        public bool notify<T, U, V, K>(ETYPE type, T arg1, U arg2, V arg3, K arg4)
        {
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        object[] param = new object[] { arg1, arg2, arg3, arg4 };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }
                    return true;
                }
            }
            return false;
        }
        //派发
        public bool notify<T, U, V, K, M>(ETYPE type, T arg1, U arg2, V arg3, K arg4, M arg5)
        {
            this.beginNotify(type);
            Delegate @delegate;
            if (this.m_eventTable.TryGetValue(type, out @delegate))
            {

                DelegateDef.Handler handler = @delegate as DelegateDef.Handler;

                if (handler != null)
                {
                    try
                    {
                        // Five arguments is the largest count any overload packs.
                        object[] param = new object[] { arg1, arg2, arg3, arg4, arg5 };
                        handler(param);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.StackTrace);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
