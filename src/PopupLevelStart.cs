/*
 * Shows the level number during its opening animation, then runs the callback given to ShowLevel,
 * if any, and closes itself.
 */
using UnityEngine;

using TMPro;

public class PopupLevelStart : AnimatedPopup
{
    [SerializeField]
    private TextMeshProUGUI text_level;

    OnAction onShowLevelCompleted;

    public void ShowLevel(int level, OnAction onShowLevelCompleted)
    {
        text_level.text = level.ToString();
        this.onShowLevelCompleted = onShowLevelCompleted;
    }

    protected override void OnPostAnim()
    {
        if (onShowLevelCompleted != null)
            onShowLevelCompleted();
        Close();
    }
}
