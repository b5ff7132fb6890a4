using System;
using UnityEngine;

/// <summary>
/// 画布上展示单元的基类: 保存单元数据, 监听 "UIEventTrigger", 按默认宽高比缩放
/// </summary>
public class UIControllBase : MonoBehaviour
{
    protected UnitData modeule;
    protected Transform currentTrans;
    protected UICanvasManagerInit uICanvasMag;

    protected virtual Vector2 DefaultSize => new Vector2(16f, 9f);

    /// <summary>
    /// 是否保持默认宽高比
    /// </summary>
    protected virtual bool FixedAspect => true;

    protected virtual void Awake()
    {
        Singleton<EventManager>.Instance.Register("UIEventTrigger", OnTriggerEvent);
    }

    protected virtual void OnDestroy()
    {
        Singleton<EventManager>.Instance.UnRegister("UIEventTrigger", OnTriggerEvent);
    }

    // 子类的每帧逻辑
    protected virtual void Update()
    {
    }

    public virtual void Init(UnitData modeule, UICanvasManagerInit uICanvasMag)
    {
        this.uICanvasMag = uICanvasMag;
        currentTrans = transform;
        currentTrans.name = modeule.id;
        InitLoadData(modeule);
    }

    protected virtual void InitLoadData(UnitData modeule)
    {
        this.modeule = modeule;
    }

    /// <summary>
    /// 编辑端修改了单元 (param[0] 为 UnitData)
    /// </summary>
    protected virtual void InputUpdateHome(object[] param)
    {
        UnitData data = param[0] as UnitData;
        if (currentTrans != null && data != null && data.id == currentTrans.name)
        {
            modeule = data;
        }
    }

    /// <summary>
    /// 直播状态事件 (param[0] 为 UIEventType); 关闭时隐藏单元
    /// </summary>
    protected virtual void OnTriggerEvent(object[] param)
    {
        if (param.Length > 0 && param[0] is UIEventType eventType && eventType == UIEventType.Close && currentTrans != null)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 把单元缩放到给定大小; 保持宽高比时取能放下的最大尺寸
    /// </summary>
    protected void TextureScale(Vector2 size)
    {
        Vector2 target = size;
        if (FixedAspect && DefaultSize.x > 0 && DefaultSize.y > 0 && size.x > 0 && size.y > 0)
        {
            float scale = Math.Min(size.x / DefaultSize.x, size.y / DefaultSize.y);
            target = new Vector2(DefaultSize.x * scale, DefaultSize.y * scale);
        }
        transform.GetComponent<RectTransform>().sizeDelta = target;
    }

    /// <summary>
    /// 边缘羽化材质
    /// </summary>
    protected Material EdgeFeatherEffect(string edgeFeather)
    {
        float.TryParse(edgeFeather, out float feather);
        Material material = new Material(Shader.Find("UI/EdgeFeather"));
        material.SetFloat("_Feather", feather);
        return material;
    }
}
