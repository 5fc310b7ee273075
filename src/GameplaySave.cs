/*
 * Keeps per-level progress for levelCount levels in PlayerPrefs. Each LevelInfo's numb is written
 * as one comma-separated string, rewritten only when a star or unlock call reports a change.
 * Separately, SaveState and LoadState store the current level number under its own key.
 */
using UnityEngine;
using System.Text;

public class GameplaySave : GameplayManagerBase
{
    #region Const

    #endregion

    #region Attribute
    public int level;

    public int levelCount;

    LevelInfo[] levels;
    #endregion

    #region Unity methods
    #endregion

    #region Methods
    string key_mapLevels = "MAP_LEVELS";

    //Unlock for test purpose only
    [SerializeField]
    bool TestMode;

    #endregion

    protected override void OnInit()
    {
        levels = new LevelInfo[levelCount];
        for (int i = 0; i < levels.Length; i ++)
        {
            levels[i] = new LevelInfo();
            levels[i].levelNumb = i + 1;
        }

        // Saved values must be read before the unlocks so the unlocks apply on top; these unlocks,
        // including test mode's, are not saved.
        Load();
        // The first level is always open, so a new player sees it playable on the map.
        levels[0].Unlock();

        if (TestMode == true)
        {
            for (int i = 0; i < levels.Length; i ++)
            {
                levels[i].Unlock();
            }
        }
    }

    /// <summary>
    /// Find the highest level which above current level number
    /// </summary>
    /// <returns></returns>
    public int FindHighestLevel()
    {
        // Stops at the first locked level, so level becomes the last unlocked one: with levels 1-3
        // unlocked and 4 locked, res ends at 2 and 3 is returned.
        int res = 0;
        for (int i = 0; i < levels.Length; i ++)
        {
            if (levels[i].IsLock)
            {
                break;
            }
            res = i;
        }
        level = res + 1;
        return level;
    }

    public LevelInfo GetLevel(int lvl)
    {
        // Level numbers are one-based; 0 or a number above levelCount throws.
        return levels[lvl - 1];
    }

    public void SetLevelStar(int level, int star)
    {
        if (GetLevel(level).SetStar(star))
        {
            Save();
        }
    }

    public void UnlockLevel(int level)
    {
        if (level > levelCount)
        {
            return;
        }
        if (GetLevel(level).Unlock())
        {
            Save();
        }
    }

    private void Save()
    {
        StringBuilder save = new StringBuilder();
        for (int i = 0; i < levels.Length; i ++)
        {
            if (i > 0)
            {
                save.Append(',');
            }
            save.Append(levels[i].numb);
        }
        PlayerPrefs.SetString(key_mapLevels, save.ToString());
        PlayerPrefs.Save();
    }

    private void Load()
    {
        string save = PlayerPrefs.GetString(key_mapLevels, string.Empty);
        if (string.IsNullOrEmpty(save) == true)
        {
            Debug.Log("Create new data");
        }
        else
        {
            // Entries beyond levelCount are ignored and missing ones stay locked at 0; a
            // non-numeric entry makes int.Parse throw.
            string[] saveInSplit = save.Split(',');

            for (int i = 0; i < levels.Length && i < saveInSplit.Length; i ++)
            {
                levels[i].numb = int.Parse(saveInSplit[i]);
            }
        }
    }

    public override void LoadState()
    {
        level = PlayerPrefs.GetInt(PrefKey.SAVED_MAP_LEVEL, 1);
    }

    public override void SaveState()
    {
        PlayerPrefs.SetInt(PrefKey.SAVED_MAP_LEVEL, level);
    }
}
