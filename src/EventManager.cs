using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static event bus. An event type can be any object matched with Equals, such as the MOEvent
/// strings. A node is created on the first add or remove for a type and is never removed.
/// </summary>
public class EventManager
{
    /// <summary>
    /// This list holds at most one node per type, because GetEventNode reuses any match it finds.
    /// </summary>
    static List<EventNode> nodeList = new List<EventNode>();

    /// <summary>
    /// 添加一个事件侦听器
    /// </summary>
    /// <param name="type">侦听的事件类型</param>
    /// <param name="listener">侦听器</param>
    public static void AddEventListener(System.Object type, EventHandler<InfoEventArgs> listener)
    {
        EventNode node = GetEventNode(type);
        node.handler += listener;
    }

    /// <summary>
    /// 移除一个事件侦听器
    /// </summary>
    /// <param name="type">侦听的事件类型</param>
    /// <param name="listener">侦听器</param>
    public static void RemoveEventListener(System.Object type, EventHandler<InfoEventArgs> listener)
    {
        EventNode node = GetEventNode(type);
        node.handler -= listener;
    }

    /// <summary>
    /// 触发一个事件
    /// </summary>
    /// <param name="type">事件类型</param>
    /// <param name="sender">消息发送者</param>
    /// <param name="datas">消息携带的参数</param>
    public static void TriggerEvent(System.Object type, System.Object sender, params object[] datas)
    {
        // The search stops at the first matching node. A type with no node does nothing.
        foreach (var node in nodeList)
        {
            if (node.eventType.Equals(type))
            {
                // Each trigger wraps datas in a new args object; sender is passed on unchanged.
                node.HandleEvent(sender, new InfoEventArgs(datas));
                break;
            }
        }
    }

    /// <summary>
    /// 得到一个类型所有的事件节点
    /// </summary>
    /// <param name="type">事件类型</param>
    /// <returns></returns>
    static EventNode GetEventNode(System.Object type)
    {
        foreach (var node in nodeList)
        {
            if (node.eventType.Equals(type))
                return node;
        }

        // A remove for a type never seen before still creates an empty node.
        EventNode newNode = new EventNode(type);
        nodeList.Add(newNode);
        return newNode;
    }

}


/// <summary>
/// 消息参数封装类
/// </summary>
public class InfoEventArgs : EventArgs
{
    public InfoEventArgs(object[] datas)
    {
        this.datas = datas;
    }
    /// <summary>
    /// 消息携带的参数
    /// </summary>
    public object[] datas
    {
        get;
        private set;
    }
}

/// <summary>
/// 事件节点
/// </summary>
public class EventNode
{
    public EventNode(System.Object type)
    {
        this.eventType = type;
    }
    /// <summary>
    /// 事件处理程序
    /// </summary>
    public event EventHandler<InfoEventArgs> handler;

    /// <summary>
    /// 事件的类型
    /// </summary>
    public System.Object eventType
    {
        get;
        private set;
    }
    /// <summary>
    /// 处理指定事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void HandleEvent(object sender, InfoEventArgs e)
    {
        // The handler is null once every listener has been removed.
        if (handler != null)
        {
            handler(sender, e);
        }
    }
}
