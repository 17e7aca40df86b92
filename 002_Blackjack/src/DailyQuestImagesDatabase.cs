/*
 * Asset that maps names to sprites and finds a sprite by exact name.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyQuestImage
{
    public string Name;
    public Sprite Image;
}

public class DailyQuestImagesDatabase : ScriptableObject
{
    public DailyQuestImage[] DailyQuestImages;

    public Sprite GetImageByName(string name)
    {
        Sprite image = null;

        // The loop has no break, so with duplicate names the last one wins, and an unknown name
        // returns null.
        for (int i = 0; i < DailyQuestImages.Length; i++)
        {
            DailyQuestImage dailyQuestImage = DailyQuestImages[i];

            if (dailyQuestImage.Name.Equals(name))
            {
                image = dailyQuestImage.Image;
            }
        }

        return image;
    }
}
