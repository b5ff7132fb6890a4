using UnityEngine;

public static class Utils_tools
{
    /// <summary>
    /// 在所有子孙节点中按名字查找
    /// </summary>
    public static Transform FindDeepChild(GameObject parent, string name)
    {
        Transform root = parent.transform;
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindDeepChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
