/*
 * Base for components that behave differently on Android and iOS. The platform is detected once,
 * either in Awake or lazily on first use. Detection runs the matching Init hook and records the
 * result in GameDefine.isAndroid. OnEventHappen then routes each named event to that platform's
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 正常的就使用的基类
/// 使用情景：在场景中存在的触发器的
/// </summary>
/// <typeparam name="T">判断的参数</typeparam>
/// <typeparam name="S">返回值</typeparam>
public abstract class DifferentSystemBase<T,S> :MonoBehaviour,IDealDifferentSystemEvent<T,S>
{
    public abstract void InitAndroid();
    public abstract void InitIOS();


    public abstract S IOSEventHappen(string EventName, List<T> parmas = null);
    public abstract S AndriodEventHappen(string EventName, List<T> parmas = null);


    SystemType systype;

    void Awake()
    {
        systype = SetSysType();
    }
    SystemType Systype
    {
        get
        {
            // None means the platform is not yet detected, so a call made before Awake still
            // detects it and runs the init hook.
            if (systype == SystemType.None)
            {
                systype = SetSysType();
            }
            return systype;
        }
    }
    SystemType SetSysType()
    {
       // Any platform that is not Android, the editor included, takes the iOS path.
       if (Application.platform == RuntimePlatform.Android)
       {
           InitAndroid();
           GameDefine.isAndroid = true;
           return SystemType.Andriod;
       }
       InitIOS();
       GameDefine.isAndroid = false;
       return SystemType.IOS;
    }

    public S OnEventHappen(string EventName, List<T> parms)
    {
        Debug.Log("事件发生器:  "+Systype+transform.name);
        switch (Systype)
        {
            case SystemType.IOS:
                return IOSEventHappen(EventName, parms);
            case SystemType.Andriod:
                return AndriodEventHappen(EventName,parms);
        }
      
        return default(S);
    }
}
