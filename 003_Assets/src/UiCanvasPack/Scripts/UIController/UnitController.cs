/*
 * Keeps one lazily created UnitController that holds the unit data list, cover textures, ranking
 * counters and the active attribute, and resolves font names for display. Font lookups first check
 * the name against a fixed whitelist. A name that is not on the list falls back to the default
 * font. A listed name is taken from the test fonts on UICanvasManagerInit when one matches, and
 * otherwise loaded from the Resources Font folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UIElements;

/// <summary>
/// 分隔展示单元控制器
/// </summary>
public partial class UnitController
{
    private List<UnitData> localVideoInfoList = new List<UnitData>();
    /// <summary>
    /// The setter swaps the whole list reference, so callers holding the old list no longer see
    /// later changes.
    /// </summary>
    public List<UnitData> LocalVideoInfoList { get => localVideoInfoList; set => localVideoInfoList = value; }

    private VisualElement rootView;
    private Dictionary<string, Texture2D> unitCoverTexture = new Dictionary<string, Texture2D>();

    private bool isInit = false;
    private int curRankingI;
    private int preRankingCnt;
    private int curRankingCnt;
    private UnitData curRankingData = new UnitData();

    private const string DEF_FONT_SUBTITLE = "阿里汉仪黑体";
    private const string DEF_FONT_TEXT = "阿里汉仪黑体";
    /// <summary>
    /// Whitelist of fonts that are allowed; each key equals its value, and only the keys are
    /// checked.
    /// </summary>
    private Dictionary<string, string> innerFontDict = new Dictionary<string, string>{
        {"优设标题黑","优设标题黑"},
        {"荆南波波黑","荆南波波黑"},
        {"喜脉体","喜脉体"},
        {"欣意冠黑体","欣意冠黑体"},
        {"优设好身体","优设好身体"},
        {"粗书体","粗书体"},
        {"锐字真言体","锐字真言体"},
        {"文道潮黑","文道潮黑"},
        {"佛系体","佛系体"},
        {"黄油体","黄油体"},
        {"阿里汉仪黑体","阿里汉仪黑体"},
        {"鸿蒙黑体","鸿蒙黑体"},
        {"思源宋体","思源宋体"},
        {"演示斜黑体","演示斜黑体"},
        {"方正仿宋","方正仿宋"},
        {"方正楷体","方正楷体"},
        {"演示夏行楷","演示夏行楷"},
        {"三极行楷","三极行楷"},
        {"仓耳舒圆体","仓耳舒圆体"},
        {"手写体","手写体"},
        {"鸿雷行书","鸿雷行书"},
        {"龙珠体","龙珠体"},
        {"斗鱼追光体","斗鱼追光体"},
        {"小白体","小白体"},
        {"优设标题圆","优设标题圆"},
        {"江城律动圆","江城律动圆"},
        {"萌动体","萌动体"},
        {"Career","Career"},
        {"LuissSans","LuissSans"}
    };

    private UnitAttr mAttr;

    //----------------------- 单例动态生成 ------------------------
    private static UnitController instance;
    private static readonly object obj = new object();
    private UnitController() { }
    public static UnitController Instance
    {
        get
        {
            // The lock makes sure only one instance is created, even if several threads read
            // Instance at the same time.
            lock (obj)
            {
                if (instance == null)
                {
                    instance = new UnitController();
                }
                return instance;
            }
        }
    }

    public bool IsInit => isInit;

    public Font loadFont(string fontName, int fontSize)
    {
        if(!innerFontDict.Keys.Contains(fontName))
        {
            return Resources.Load<Font>("Font/" + DEF_FONT_TEXT);
        }
        // A test font with the same name takes priority over the Resources asset.
        if (UICanvasManagerInit.Instance.TestFonts.Count > 0)
        {
            Font f = UICanvasManagerInit.Instance.TestFonts.Find((x) =>
            {
                return x.name == fontName;
            });
            if (f != null)
            {
                return f;
            }
        }

        // For example, "喜脉体" with no matching test font loads Resources/Font/喜脉体, which is null if
        // that asset is missing.
        return Resources.Load<Font>("Font/" + fontName);
    }

    public string replaceMissingFont(string fontName)
    {
        // Uses the same whitelist as loadFont, so "Arial" returns the default font name instead of
        // a Font.
        if (!innerFontDict.Keys.Contains(fontName))
        {
            return DEF_FONT_TEXT;
        }
        return fontName;
    }
}
