using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts up each panel as one object named after its type, and takes it down.
/// </summary>
public class UIMgr : SingletonMono<UIMgr>
{
    private Dictionary<string, GameObject> panelDic = new Dictionary<string, GameObject>();

    public void ShowPanel<T>() where T : MonoBehaviour
    {
        string panelName = typeof(T).Name;
        // 已经显示的面板不再重复创建
        if (panelDic.ContainsKey(panelName))
            return;
        GameObject panel = new GameObject(panelName);
        panel.AddComponent<T>();
        panelDic.Add(panelName, panel);
    }

    public void HidePanel<T>() where T : MonoBehaviour
    {
        string panelName = typeof(T).Name;
        if (!panelDic.ContainsKey(panelName))
            return;
        Destroy(panelDic[panelName]);
        panelDic.Remove(panelName);
    }
}
