/*
 * Tracks which of ten collectible icons the player holds and shows each UI image as its own sprite
 * or the shared locked sprite. ObtainIcon marks an icon, saves every flag to PlayerPrefs under
 * "Icon_" plus the index, and calls the GameManager found in Start once all ten are held.
 * LoadIcons and ResetAllIcons rebuild the images from the saved or the cleared flags. iconImages
 * and iconSprites each need at least ten entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconCollectionManager : MonoBehaviour
{
    public Image[] iconImages;
    public Sprite[] iconSprites;
    public Sprite lockedSprite;

    /// <summary>
    /// Fixed at ten slots. Every loop here runs over this length, not over the inspector arrays.
    /// </summary>
    private bool[] iconObtained = new bool[10];
    private bool allUnlockedTriggered = false;
    private GameObject gameManager;
    private GameManager manager;

    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        manager = gameManager.GetComponent<GameManager>();
    }

    /// <summary>
    /// Returns the indices still locked. For example, with icons 0 and 3 held it yields 1, 2 and 4
    /// to 9.
    /// </summary>
    public List<int> GetAvailableIcons()
    {
        List<int> available = new List<int>();
        for (int i = 0; i < iconObtained.Length; i++)
        {
            if (!iconObtained[i]) available.Add(i);
        }
        return available;
    }

    public void ObtainIcon(int index)
    {
        if (index < 0 || index >= iconObtained.Length) return;
        if (iconObtained[index]) return;

        iconObtained[index] = true;
        iconImages[index].sprite = iconSprites[index];

        SaveIcons();

        // allUnlockedTriggered keeps the ending call to one run until ResetAllIcons clears it.
        if (!allUnlockedTriggered && AllIconsObtained())
        {
            allUnlockedTriggered = true;
            OnAllIconsObtained();
        }
    }

    private bool AllIconsObtained()
    {
        foreach (bool obtained in iconObtained)
        {
            if (!obtained) return false;
        }
        return true;
    }

    /// <summary>
    /// True only after ObtainIcon has completed the set since the last reset.
    /// </summary>
    public bool ClearIcon()
    {
       return allUnlockedTriggered;
    }

    private void OnAllIconsObtained()
    {
        manager.ToEnd1();
        Debug.Log("All icons obtained! Ending unlocked.");
    }

    public void SaveIcons()
    {
        for (int i = 0; i < iconObtained.Length; i++)
        {
            PlayerPrefs.SetInt("Icon_" + i, iconObtained[i] ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    public void LoadIcons()
    {
        for (int i = 0; i < iconObtained.Length; i++)
        {
            iconObtained[i] = PlayerPrefs.GetInt("Icon_" + i, 0) == 1;
            iconImages[i].sprite = iconObtained[i] ? iconSprites[i] : lockedSprite;
        }
    }

    public void ResetAllIcons()
    {
        for (int i = 0; i < iconObtained.Length; i++)
        {
            iconObtained[i] = false;
            iconImages[i].sprite = lockedSprite;
            // Only the icon keys go; leaderboard entries and look sensitivity stay.
            PlayerPrefs.DeleteKey("Icon_" + i);
        }

        allUnlockedTriggered = false;
    }
}
