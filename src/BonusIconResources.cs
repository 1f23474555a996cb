/*
 * Maps each bonus type to its sprite through an inspector-filled array. A lookup returns the
 * sprite of the first matching entry, or logs a warning and returns null when none matches.
 */
using Calleza.Enums;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class BonusIconResource
{
    public BonusType bonusType;
    public Sprite iconSprite;
}

public class BonusIconResources : MonoBehaviour
{
    public BonusIconResource[] icons;

    public Sprite GetBonusIcon(BonusType bonusType)
    {
        BonusIconResource icon = icons.FirstOrDefault(res => res.bonusType == bonusType);
        if (icon != null)
            return icon.iconSprite;

        Debug.LogWarningFormat("=== BonusIconResources GetBonusIcon not found. {0}", bonusType);
        return null;
    }
}
