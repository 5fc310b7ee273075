/*
 * Level locks and best star counts written through one GameplaySave must be read back by a fresh
 * one of ten levels from the same in-process PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class GameplaySaveTests
{
    static GameplaySave NewSave()
    {
        GameplaySave save = new GameObject("save").AddComponent<GameplaySave>();
        save.levelCount = 10;
        save.Init(null);
        return save;
    }

    [Fact]
    public void UnlockAndBestStarsAreKeptInPlayerPrefs()
    {
        GameplaySave save = NewSave();
        Assert.False(save.GetLevel(1).IsLock);
        Assert.True(save.GetLevel(2).IsLock);

        save.UnlockLevel(2);
        save.SetLevelStar(1, 2);
        // Setting a lower count after a higher one must leave 2 stored.
        save.SetLevelStar(1, 1);

        GameplaySave reread = NewSave();
        Assert.False(reread.GetLevel(2).IsLock);
        Assert.Equal(2, reread.GetLevel(1).GetStar());
        Assert.Equal(2, reread.FindHighestLevel());
    }
}
