/*
 * Detects tampering with registered ISecure objects by comparing each one's current hash with a
 * cached one. A hidden GameObject that persists across scene loads carries a Timer. Every 15th
 * frame it refreshes cached hashes of objects flagged IsDirty, and every 300th frame it compares
 * all hashes. A change made without setting IsDirty leaves the cache stale, so the check raises
 * OnCheatingDetected and sets isCheating, which halts the Timer until ForceRecalculateAllHashes
 * clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecurityCenter {
    public event OnAction OnCheatingDetected;
    private bool isCheating = false;
    private int updateTick = 15;
    private int checkFraudTick = 300;

    class Timer : MonoBehaviour {
        SecurityCenter secure;

        public void SetRoot(SecurityCenter secure) {
            this.secure = secure;
        }

        void Update() {
            if (secure.isCheating)
                return;

            // Because 300 is a multiple of 15, on frame 300 the dirty refresh runs before the
            // fraud check, so flagged changes are absorbed first.
            if (Time.frameCount % secure.updateTick == 0) {
                secure.FrequentCalculateHash();
            }
            if (Time.frameCount % secure.checkFraudTick == 0) {
                secure.CheckingFraud();
            }
        }
    }

    class SecurityUnit {
        long cachedHash;
        ISecure secure;

        public SecurityUnit(ISecure secure) {
            this.secure = secure;
            cachedHash = secure.GetHash();
        }

        /// <summary>
        /// Only a dirty object gets a new cached hash, and clearing IsDirty afterwards means a
        /// later unflagged change still shows as a mismatch.
        /// </summary>
        public void ForceReCalHash() {
            if (secure.IsDirty) {
                cachedHash = secure.GetHash();
                secure.IsDirty = false;
            }
        }

        public bool IsCheating() {
            return (secure.GetHash() != cachedHash);
        }
    }

    public bool IsCheatingDetected { get { return isCheating; } }

    Dictionary<int, SecurityUnit> dicts;

    static SecurityCenter instance;
    public static SecurityCenter Instance {
        get {
            if (instance == null) {
                instance = new SecurityCenter();
            }

            return instance;
        }
    }

    int count = 1;
    public SecurityCenter() {
        dicts = new Dictionary<int, SecurityUnit>();

        var go = new GameObject("____SECURITY____");
        GameObject.DontDestroyOnLoad(go);
        go.AddComponent<Timer>().SetRoot(this);
    }

    public void Init() {

    }

    public void AddSecure(ISecure secure, bool forceCal = false) {
        // Ids start at 1 and keep rising even after ClearAllSecurityUnit, so a re-registered
        // object gets a new key.
        secure.SecureId = count++;
        dicts.Add(secure.SecureId, new SecurityUnit(secure));
    }

    public void ForceRecalculateHash(ISecure secure) {
        // The Dictionary indexer throws KeyNotFoundException for an object that is not currently
        // registered.
        dicts[secure.SecureId].ForceReCalHash();
    }

    public bool IsCheating() {
        var isCheating = false;
        foreach (var entry in dicts) {
            if (entry.Value.IsCheating()) {
                isCheating = true;
                break;
            }
        }

        return isCheating;
    }

    public void ClearAllSecurityUnit() {
        dicts.Clear();
    }

    public void ForceRecalculateAllHashes() {
        foreach (var entry in dicts) {
            entry.Value.ForceReCalHash();
        }
        // Resetting the flag lets Timer resume its periodic checks.
        isCheating = false;
    }

    void FrequentCalculateHash() {
        foreach (var entry in dicts) {
            entry.Value.ForceReCalHash();
        }
    }

    void CheckingFraud() {
        if (IsCheating()) {
            if (OnCheatingDetected != null)
                OnCheatingDetected();
            isCheating = true;
        }
    }
}
