/*
 * Keeps registered panels, popups and helpers in one singleton, and each static method forwards to
 * the matching instance method on Instance. Panels are tracked through a current panel and a
 * default index into the panels list; popups are tracked through a current popup and a list of
 * shown indices. Escape presses reach them unless EnableUIInteractive has turned input off.
 * StartSystem creates the lists, so it must run before any register or lookup call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class UISystem : SingletonSystem<UISystem>
{
    private List<Panel> panels;
    private List<Popup> popups;

    private int defaultIndexPanel;
    private Panel currentPanel;
    /// <summary>
    /// Indices into popups, appended each time a popup is shown, including repeats; only
    /// ClearPopupStack empties it.
    /// </summary>
    private List<int> popupContinueList;

    private Popup currentPopup;

    private EventSystem evt;

    private string defaultKeyFadeIn = "fadeIn";
    private string defaultKeyFadeOut = "fadeOut";
    private float defaultTime = 1f;

    private float sessionTime = 0;

    private bool uiInteractable = true;


    private List<UIHelper> helpers;

    private SharedUI shared;

    [SerializeField]
    private UIPanelAnimationHelper panelAnimHelper;

    private bool enableUITransistion = false;
    public void SetUITransition(bool enable)
    {
        enableUITransistion = enable;
    }
    /// <summary>
    /// Every list is created here; register and lookup calls before this would hit null lists.
    /// </summary>
    public override void StartSystem()
    {
        base.StartSystem();
        panels = new List<Panel>();
        popups = new List<Popup>();
        helpers = new List<UIHelper>();
        popupContinueList = new List<int>();
    }

    /// <summary>
    /// EventSystem.current is fetched once and cached; turning input off also makes back presses
    /// ignored through uiInteractable.
    /// </summary>
    private void _EnableUIInteractive(bool enable)
    {
        if(evt == null)
        {
            evt = EventSystem.current;
        }
        evt.enabled = enable;
        uiInteractable = enable;
    }
    public static void EnableUIInteractive(bool enable)
    {
        Instance._EnableUIInteractive(enable);
    }

    /// <summary>
    /// A second registration of the same panel only logs. A panel whose IsDefault is true is passed
    /// on after it is already in the list, so _RegisterDefaultPanel records its index and makes it
    /// current.
    /// </summary>
    private void _RegisterPanel(Panel panel)
    {
        if (!panels.Contains(panel))
        {
            panels.Add(panel);
            if (panel.IsDefault)
            {
                _RegisterDefaultPanel(panel);
            }
        }
        else
        {
            Debug.Log("Can't register panel " + panel.name);
        }
    }
    public static void RegisterPanel(Panel panel)
    {
        Instance._RegisterPanel(panel);
    }

    /// <summary>
    /// Either appends the panel and points the default index at the new last slot, e.g. [A,B] plus
    /// C gives index 2, or reuses the index it already has; in both cases the panel becomes current
    /// without being opened.
    /// </summary>
    private void _RegisterDefaultPanel(Panel panel)
    {
        if (!panels.Contains(panel))
        {
            panels.Add(panel);
            defaultIndexPanel = panels.Count - 1;
        }
        else
        {
            defaultIndexPanel = panels.IndexOf(panel);
        }
        currentPanel = panel;
    }
    public static void RegisterDefaultPanel(Panel panel)
    {
        Instance._RegisterDefaultPanel(panel);
    }

    private void _UnregisterPanel(Panel panel)
    {
        if (panels.Contains(panel))
        {
            var index = panels.IndexOf(panel);
            // Keeps the default index on the same panel: removing an earlier one shifts it down,
            // e.g. default 2 becomes 1 after removing index 0. Removing the default itself falls
            // back to 0, which is out of range once the list is empty.
            if (index == defaultIndexPanel)
            {
                defaultIndexPanel = 0;
            }
            else if (index < defaultIndexPanel)
            {
                defaultIndexPanel--;
            }
            panels.Remove(panel);
        }
    }
    public static void UnregisterPanel(Panel panel)
    {
        if (Instance == null)
        {
            return;
        }
        Instance._UnregisterPanel(panel);
    }

    private T _GetPanel<T>() where T : Panel
    {
        for (int i = 0; i < panels.Count; i++)
        {
            // Matches the exact runtime type, so a subclass of T is not found; the first match
            // wins.
            if (typeof(T).Equals(panels[i].GetType()))
            {
                return panels[i] as T;
            }
        }
        Debug.Log("A panel type" + typeof(T).Name + " didnt got registered");
        return null;
    }
    public static T GetPanel<T>() where T : Panel
    {
        return Instance._GetPanel<T>();
    }
    private T _OpenPanel<T>() where T : Panel
    {
        for (int i = 0; i < panels.Count; i++)
        {
            if (typeof(T).Equals(panels[i].GetType()))
            {
                // Only a change of panel goes through the animation helper; asking for the current
                // type returns it untouched. An unknown type returns null and leaves currentPanel
                // as it was.
                if (currentPanel != panels[i])
                {
                    panelAnimHelper.DoAnimation(currentPanel, panels[i]);
                }
                currentPanel = panels[i];
                return panels[i] as T;
            }
        }
        return null;
    }
    public static T OpenPanel<T>() where T : Panel
    {
        return Instance._OpenPanel<T>();
    }
    private void _OpenDefaultPanel()
    {
        var currentindex = panels.IndexOf(currentPanel);
        // IndexOf gives -1 when currentPanel is not in the list, which also counts as different.
        // This path closes and opens directly, skipping the animation helper and ResetPanel.
        if (currentindex != defaultIndexPanel)
        {
            currentPanel.Close(true);
            currentPanel = panels[defaultIndexPanel];
            currentPanel.Open(true);
        }
    }
    public static void OpenDefaultPanel()
    {
        Instance._OpenDefaultPanel();
    }


    private void _ForceOpenDefaultPanel()
    {
        // The bounds check covers an empty list; the previous current panel is not closed here.
        if (defaultIndexPanel >= 0 && defaultIndexPanel< panels.Count)
        {
            currentPanel = panels[defaultIndexPanel];
            panelAnimHelper.DoOpenDefaulPanel(currentPanel);
        }
        else
        {
            Debug.Log("Main Panel not setup");
        }
    }
    public static void ForceOpenDefaultPanel()
    {
        Instance._ForceOpenDefaultPanel();
    }

    private void _OnUserPressPhysicBackButton()
    {
        if (!uiInteractable)
        { return; }
        // An open popup takes the back press before the panel does.
        if (currentPopup != null)
        {
            currentPopup.OnPhysicBackButtonDown();
        }
        else if (currentPanel != null)
        {
            currentPanel.OnPhysicBackButtonDown();
        }
        else
        {
            Debug.Log("no panel now? ");
        }
    }
    public static void OnUserPressPhysicBackButton()
    {
        Instance._OnUserPressPhysicBackButton();
    }

    private void _RegisterPopup(Popup popup)
    {
        if (!popups.Contains(popup))
        {
            popups.Add(popup);
        }
    }
    public static void RegisterPopup(Popup popup)
    {
        Instance._RegisterPopup(popup);
    }
    private void _UnregisterPopup(Popup popup)
    {
        if (popups.Contains(popup))
        {
            popups.Remove(popup);
        }
    }
    public static void UnregisterPopup(Popup popup)
    {
        if (Instance == null)
        {
            return;
        }
        Instance._UnregisterPopup(popup);
    }
    private T _ShowPopup<T>() where T : Popup
    {
        for (int i = 0; i < popups.Count; i++)
        {
            if (typeof(T).Equals(popups[i].GetType()))
            {
                currentPopup = popups[i];
                // Moving it to the last sibling makes Unity UI draw it above the other children of
                // the same parent.
                currentPopup.transform.SetAsLastSibling();
                currentPopup.Show();
                popupContinueList.Add(i);
                return popups[i] as T;
            }
        }
        return null;
    }
    private void _TemporaryHidePanel(bool hide)
    {
        if (currentPanel != null)
        {
            currentPanel.gameObject.SetActiveSelf(!hide);
            
        }

        if(shared != null)
        {
            shared.gameObject.SetActiveSelf(!hide);

        }
    }

    public static void TemporaryHidePanel(bool hide)
    {
        Instance._TemporaryHidePanel(hide);
    }

    public static T ShowPopup<T>() where T : Popup
    {
        return Instance._ShowPopup<T>();
    }

    private T _GetPopup<T>() where T : Popup
    {
        for (int i = 0; i < popups.Count; i++)
        {
            if (typeof(T).Equals(popups[i].GetType()))
            {
                return popups[i] as T;
            }
        }
        return null;
    }
    public static T GetPopup<T>() where T : Popup
    {
        return Instance._GetPopup<T>();
    }

    private void _ClosePopup<T>() where T : Popup
    {
        for (int i = 0; i < popups.Count; i++)
        {
            // Closes every open popup of exactly type T; closing the current one clears
            // currentPopup, as _ClosePopup does.
            if (typeof(T).Equals(popups[i].GetType()) && popups[i].isOpened)
            {
                if (popups[i] == currentPopup)
                    currentPopup = null;
                popups[i].ForceClose();
            }
        }
    }
    public static void ClosePopup<T>() where T : Popup
    {
        Instance._ClosePopup<T>();
    }
    /// <summary>
    /// Clears currentPopup whatever popup is passed, even one that was not current.
    /// </summary>
    private void _ClosePopup(Popup popup)
    {
        currentPopup = null;
        popup.ForceClose();
    }
    public static void ClearPopupStack()
    {
        // Resets tracking only; no popup is closed.
        Instance.currentPopup = null;
        Instance.popupContinueList.Clear();
    }

    private Popup lookingForCallback;
    public static void PopupCloseCallback(Popup popup)
    {
        Instance._PopupCloseCallback(popup);
    }
    private void _PopupCloseCallback(Popup popup)
    {
        // Acts only when the closing popup is the very object stored in lookingForCallback; then
        // it clears that field and shows currentPopup again.
        if (ReferenceEquals(popup, lookingForCallback))
        {
            lookingForCallback = null;
            if (currentPopup != null)
            {
                currentPopup.Show();
            }
        }
    }
    public static void ClosePopup(Popup popup)
    {
        Instance._ClosePopup(popup);
    }

    private void Update()
    {
        // Session time follows scaled game time; Escape, which Unity also reports for the Android
        // back button, triggers the same back handling as the static call.
        sessionTime += Time.deltaTime;

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnUserPressPhysicBackButton();
        }
    }
    public int GetSessionTime()
    {
        return (int)sessionTime;
    }

    private void _RegisterHelper(UIHelper helper)
    {
        if (!helpers.Contains(helper))
        {
            helpers.Add(helper);
        }
    }
    public static void RegisterHelper(UIHelper helper)
    {
        Instance._RegisterHelper(helper);
    }


    private T _GetHelper<T>() where T : UIHelper
    {
        for (int i = 0; i < helpers.Count; i++)
        {
            // Uses is, so unlike panel lookups a subclass of T matches; returns null when no
            // helper fits.
            if (helpers[i] is T)
            {
                return helpers[i] as T;
            }
        }
        return default(T);
    }

    public static T GetHelper<T>() where T : UIHelper
    {
        return Instance._GetHelper<T>();
    }

    public static SharedUI SharedUI { get => Instance.shared; set => Instance.shared = value; }

    public static void SetSharedUIActive(bool active)
    {
        Instance._SetSharedUIActive(active);
    }
    private void _SetSharedUIActive(bool active)
    {
        if (shared != null)
            shared.SetActive(active);
    }


}
