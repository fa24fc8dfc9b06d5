/*
 * Serializable prize entry with a type, an amount, a 0 to 100 chance and an icon. GetPrize adds
 * count as money, gems or experience according to type, and the constructor names the entry after
 * its type.
 */
using System;
using UnityEngine;

[Serializable]
public class PrizeGiftItem
{
    public enum EType
    {
        Coins,
        Cristal,
        XP
    }
    public string name;
    public EType type;
    public int count;

    /// <summary>
    /// The range limits only the inspector slider. Values set from code are not clamped.
    /// </summary>
    [Range(0, 100)]
    public int chance;
    public Sprite ico;

    public PrizeGiftItem(EType type, int count)
    {
        this.type = type;
        this.count = count;
        name = type.ToString();
    }


    public void GetPrize()
    {
        if (type == EType.Coins)
        {
            mt.AddMoney(count);
        }

        if (type == EType.Cristal)
        {
            mt.AddGems(count);
        }

        if (type == EType.XP)
        {
            mt.AddExp(count);
        }
    }
}
