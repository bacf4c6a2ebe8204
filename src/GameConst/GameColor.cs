using UnityEngine;

public static class GameColor
{
    /// <summary>
    /// 加算値用カラー
    /// </summary>
    public static Color PlusValue
    {
        get
        {
            return new Color(0, 1, 1);
        }
    }

    /// <summary>
    /// 減算値用カラー
    /// </summary>
    public static Color MinusValue
    {
        get
        {
            return new Color(254f / 255f, 90f / 255f, 19f / 255f);
        }
    }

    /// <summary>
    /// 文字　暗い方
    /// </summary>
    public static Color Dark
    {
        get
        {
            return new Color(5f / 255f, 44f / 255f, 106f / 255f);
        }
    }

    /// <summary>
    /// 文字　固定色
    /// </summary>
    public static Color FixText
    {
        get
        {
            return new Color(87f / 255f, 47f / 255f, 15f / 255f);
        }
    }

    /// <summary>
    /// 文字　通常
    /// </summary>
    public static Color NormalText
    {
        get
        {
            return new Color(230f / 255f, 230f / 255f, 230f / 255f);
        }
    }

    /// <summary>
    /// 黄色数字
    /// </summary>
    public static Color YellowNum
    {
        get
        {
            return new Color(1f, 0.972549f, 0.5803922f);
        }
    }

    /// <summary>
    /// 文字　明るい方
    /// </summary>
    public static Color Light
    {
        get
        {
            return new Color(1f, 246f / 255f, 223f / 255f);
        }
    }
}
