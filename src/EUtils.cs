/*
 * Groups two static helpers: SceneUtils forwards scene loading and unloading to SceneManager, and
 * Yielder hands out wait objects for coroutines, keeping shared instances so repeated yields do
 * not allocate new ones. Loading uses Yielder for its frame and timed waits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class EUtils
{

    public static class SceneUtils
    {
        public static void LoadScene(string scenename)
        {
            SceneManager.LoadScene(scenename);
        }
        /// <summary>
        /// Returns false only when the scene found by this name is the active scene; a name that
        /// matches no loaded scene yields an invalid Scene, which does not equal the active one, so
        /// the result is true.
        /// </summary>
        public static bool CanOpenScene(string scenename)
        {
            if (SceneManager.GetSceneByName(scenename).Equals(SceneManager.GetActiveScene()))
            {
                return false;
            }
            return true;
        }
        public static AsyncOperation OpenScene(string scenename)
        {
            return SceneManager.LoadSceneAsync(scenename);
        }
        public static AsyncOperation UnloadScene(string scenename)
        {
            return SceneManager.UnloadSceneAsync(scenename);
        }
        public static AsyncOperation UnloadCurrentActive()
        {
            return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        }

    }
    public static class Yielder
    {
        private static WaitForEndOfFrame waitforendofframe = new WaitForEndOfFrame();
        private static WaitForFixedUpdate waitforfixedupdate = new WaitForFixedUpdate();

        /// <summary>
        /// Keyed by exact float value, so 0.5f asked for twice reuses one WaitForSeconds, while
        /// 0.5f and 0.50001f get separate entries.
        /// </summary>
        private static Dictionary<float, WaitForSeconds> gameTimeYield = new Dictionary<float, WaitForSeconds>();
        private static Dictionary<float, WaitForSecondsRealtime> realTimeYield = new Dictionary<float, WaitForSecondsRealtime>();

        public static WaitForEndOfFrame waitForEndOfFrame
        {
            get { return waitforendofframe; }
        }

        public static WaitForFixedUpdate waitForFixedUpdate
        {
            get { return waitforfixedupdate; }
        }

        public static WaitForSeconds GetTimeYielder(float second)
        {
            if (!gameTimeYield.ContainsKey(second)) gameTimeYield.Add(second, new WaitForSeconds(second));
            return gameTimeYield[second];
        }

        public static WaitForSecondsRealtime GetRealTimeYielder(float second)
        {
            return new WaitForSecondsRealtime(second);
        }
    }
}
