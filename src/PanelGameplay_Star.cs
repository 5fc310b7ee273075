/*
 * Star slot on the gameplay HUD that shows or hides its star object.
 */
using UnityEngine;

public class PanelGameplay_Star : MonoBehaviour {
    [SerializeField]
    private GameObject obj_star;

    public void SetActive(bool active)
    {
        obj_star.SetActiveSelf(active);
    }
}
