using UnityEngine;

/// <summary>
/// All sprites of one plant, read as plantSizes[size stage].plantColors[color_id]. The edit preview
/// uses the last size stage.
/// </summary>
[System.Serializable]
public class PlantAllSprite
{
    public PlantSpriteClass[] plantSizes;
}

/// <summary>
/// One sprite per colour. Also used alone for the deco sprites (by color_id) and the present sprites
/// (by present number).
/// </summary>
[System.Serializable]
public class PlantSpriteClass
{
    public Sprite[] plantColors;
}
