/*
 * Sets up one level tile on the level-select map from a LevelInfo. SetLevelInfo stores the level
 * number, writes it to every label, switches between locked and active visuals, lights the earned
 * stars and turns the path arrow. OnClick later sends the stored number to PanelSelectLevel, so
 * SetLevelInfo must run first.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PanelSelectLevel_MapItem : MonoBehaviour {

    [SerializeField] private GameObject obj_Active;
    [SerializeField] private GameObject obj_lock;
    [SerializeField] private Button button_level;
    [SerializeField] private TextMeshProUGUI[] text_levels;
    [SerializeField] private GameObject obj_arrow;
    [SerializeField] private GameObject[] stars;
    /// <summary>
    /// Kept only so OnClick can report the chosen level; it stays 0 until SetLevelInfo runs.
    /// </summary>
    private int levelNumb;


    private void SetLevelText(int level) {
        for (int i = 0; i < text_levels.Length; i++) {
            text_levels[i].text = level.ToString();
        }
    }
    public void SetLevelInfo(LevelInfo lvl) {
        levelNumb = lvl.levelNumb;
        SetLevelText(levelNumb);
        if (lvl.IsLock) {
            obj_Active.SetActiveSelf(false);
            obj_lock.SetActiveSelf(true);
            button_level.interactable = false;
            foreach (GameObject _obj in stars) {
                _obj.SetActiveSelf(false);
            }
        } else {
            obj_Active.SetActiveSelf(true);
            obj_lock.SetActiveSelf(false);
            button_level.interactable = true;
            // Stars whose index is below this count are shown, so 2 lights indices 0 and 1, and a
            // count above stars.Length shows all of them.
            int star = lvl.GetStar();
            for (int i = 0; i< stars.Length; i++) {
                if (i >= star) {
                    stars[i].SetActiveSelf(false);
                } else {
                    stars[i].SetActiveSelf(true);
                }
            }
        }

        // Level 3000 gets no arrow.
        if (lvl.levelNumb == 3000) {
            obj_arrow.SetActiveSelf(false);
        } else {
            obj_arrow.SetActiveSelf(true);
            // Multiples of 5 point at -90 degrees; other levels alternate by block of five, so
            // level 3 gives t 0 (0 degrees) and level 7 gives t 1 (180 degrees).
            if (lvl.levelNumb % 5 == 0) {
                obj_arrow.transform.rotation = Quaternion.Euler(0, 0, -90);
            } else {
                int t = lvl.levelNumb / 5;
                if (t % 2 == 0) {
                    obj_arrow.transform.rotation = Quaternion.Euler(0, 0, 0);
                } else {
                    obj_arrow.transform.rotation = Quaternion.Euler(0, 0, 180);
                }
            }
        }



    }

    public void SetPosition(Vector3 pos) {
        this.transform.localPosition = pos;
    }

    public void OnClick() {
        UISystem.GetPanel<PanelSelectLevel>().OnClickMap(levelNumb);
    }
}
