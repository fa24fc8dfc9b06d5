/*
 * Asset that maps prize types or names to sprites. Both lookups return the icon of the first
 * matching entry, or null when no entry matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "PrizeConfigIcons", menuName = "GameConfig/Create Prize Config Icons")]
public class PrizeConfigIcons : ScriptableObject
{
    public List<Icon> icons;

    public Sprite GetSpriteByType(ProductItem.TypeProduct type)
    {
        // On duplicate entries for a type, the earliest one in the list wins.
        var itemImage = icons.FirstOrDefault(x => x.type == type);

        if (itemImage != null)
        {
            return itemImage.icon;
        }
        return null;
    }

    public Sprite GetSpriteByName(string name)
    {
        var itemImage = icons.FirstOrDefault(x => x.name == name);

        if (itemImage != null)
        {
            return itemImage.icon;
        }
        return null;
    }

    [Serializable]
    public class Icon
    {
        public string name;
        public ProductItem.TypeProduct type;
        public Sprite icon;
    }
}
