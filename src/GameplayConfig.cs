/*
 * Holds gameplay tuning values and pushes the configured banner mode to the root manager once the
 * gameplay panel exists. OnInit starts a coroutine that waits for that panel before refreshing the
 * banner. The spawn getters return fixed values. A private helper picks a list index by weight.
 */
using MyBox;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameplayConfig : GameplayManagerBase
{
    [Header("Score")]
    public int
    score_base;

    [Header ("Other configuration")]
    public int
    max_continue_time;

    public BannerMode
    banner_mode;

    public float
    time_wait_to_show_ads;

    protected override void OnInit()
    {
        StartCoroutine(WaitAndRefreshbanner());
    }

    /// <summary>
    /// Polls every 0.1 s of unscaled time, so it keeps running even when timeScale is zero, until
    /// UISystem returns a PanelGameplay. The banner refresh runs only after that.
    /// </summary>
    IEnumerator WaitAndRefreshbanner ()
    {
        while (UISystem.GetPanel<PanelGameplay>() == null)
        {
            yield return new WaitForSecondsRealtime(0.1f);
        }

        RefreshBannerMode();
    }

    private void ApplyRemoteConfig()
    {
        Debug.Log ("Trying to apply Remote Config");
    }

    public int GetRowSpawnCount(bool hasAdditionalItemSpawn)
    {
        return 0;
    }
    public int GetBrickPointMultiply ()
    {
        return 1;
    }
    public PoolObject GetBrickType ()
    {
        return PoolObject.Brick_Square;
    }
    public PoolObject GetAdditionalItemSpawn ()
    {
        return PoolObject.Item_Empty;
    }

    /// <summary>
    /// Picks an index with probability proportional to its weight. Example: weights [1, 3] sum to
    /// 4; rval 0 returns index 0, and rval 1 to 3 returns index 1. With an empty list or all-zero
    /// weights, Random.Range(0, 0) gives 0, no running sum exceeds it, and the method returns index
    /// 0.
    /// </summary>
    private int RandomIndexOf (List<int> collections)
    {
        // get weight sum
        int weights_sum = 0;
        for (int i = 0; i < collections.Count; i++)
        {
            weights_sum += collections[i];
        }

        // random value in weights sum range
        int          rval = Random.Range (0, weights_sum);

        weights_sum = 0;

        for (int i = 0; i < collections.Count; i++)
        {
            weights_sum += collections[i];

            if (rval < weights_sum)
                return i;
        }

        return 0;
    }

    /// <summary>
    /// ContextMenu lets the banner refresh be triggered from this component's menu in the Unity
    /// editor.
    /// </summary>
    [ContextMenu("Test Refresh Banner")]
    public void RefreshBannerMode ()
    {
        root.RefreshBannerMode(banner_mode);
    }
}
