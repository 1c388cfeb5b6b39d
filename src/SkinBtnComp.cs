/*
 * Skin button that keeps a CharacterSkinData and copies its name. It tints its icon with the
 * skin's hex colour and falls back to its own Toggle when none is assigned.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;

public class SkinBtnComp : MonoBehaviour
{
    public Image skinIcon;
    public CharacterSkinData data;
    public string skinName;

    public Toggle toggle;
    void Start()
    {
        if (!toggle)
        {
            toggle = GetComponent<Toggle>();
        }
    }

    public void Init(CharacterSkinData data)
    {
        this.data = data;
        skinName = data.skinName;
        skinIcon.color = hexToColor(data.skinColor);
    }

    /// <summary>
    /// Reads RRGGBB or RRGGBBAA after removing any "0x" and "#". For example, "#FF8000" gives r
    /// 255, g 128, b 0 and alpha 255. A string that is too short or is not hex returns white.
    /// </summary>
    public static Color hexToColor(string hex)
    {
        try
        {
            hex = hex.Replace("0x", string.Empty);
            hex = hex.Replace("#", string.Empty);
            byte a = 255;
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            }
            return new Color32(r, g, b, a);
        }
        catch (System.Exception)
        {
            return Color.white;
        }
    }
}
