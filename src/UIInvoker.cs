/*
 * At Start, keeps this object across scene loads and initialises every Panel and Popup found on
 * the direct children of the two roots. It then hands the shared UI to UISystem and finally asks
 * UISystem to open its default panel, so that call comes after all panel setup.
 */
using UnityEngine;
public class UIInvoker : MonoBehaviour
{

    [SerializeField]
    private Transform panelRoot;
    [SerializeField]
    private Transform popupRoot;
    [SerializeField]
    private SharedUI shared;
    private void Start()
    {

        //panel
        DontDestroyOnLoad(this);
        {
            Panel panel;
            for (int i = 0; i < panelRoot.childCount; i++)
            {
                panel = panelRoot.GetChild(i).GetComponent<Panel>();
                if (panel != null)
                {
                    // Default-type panels are made active before Init runs, and stay active when
                    // already so; other panels keep their current state.
                    if (panel is sDefaultPanel)
                    {
                        if (!panel.gameObject.activeInHierarchy)
                        {
                            panel.gameObject.SetActive(true);
                        }
                    }
                    panel.Init();
                }
            }
        }

        {
            Popup popup;
            for (int i = 0; i < popupRoot.childCount; i++)
            {
                popup = popupRoot.GetChild(i).GetComponent<Popup>();
                if (popup != null)
                {
                    popup.Init();
                }
            }

        }

        if (shared != null)
        {
            UISystem.SharedUI = shared;
            shared.Init();
            shared.gameObject.SetActiveSelf(true);
        }
        UISystem.ForceOpenDefaultPanel();
    }
}
