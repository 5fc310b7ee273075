/*
 * Popup that hosts tabs with selector images and mirrors PanelTab. Its tabs are initialised with
 * the popup, and every show resets to defaultIndex. OpenTab switches tabs and sprites, or
 * refreshes the current tab when it is chosen again, and then calls OnSelectTab.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupTab : Popup
{
    [SerializeField]
    protected Tab[] tabs;

    [SerializeField]
    protected Image[] tabSelects;

    [SerializeField]
    Sprite tabSelectOn, tabSelectOff;


    [SerializeField]
    protected int defaultIndex = 0;

    protected int currentIndex;

    protected override void OnPostInit()
    {
        foreach (var tab in tabs)
        {
            tab.Init();
        }
    }

    protected override void OnPostShow()
    {
        DefaultActionOnOpen();
    }

    public virtual void DefaultActionOnOpen()
    {
        RefreshTab();
    }

    /// <summary>
    /// Unlike PanelTab, this closes every tab and dims every selector by the same index, so
    /// tabSelects must be at least as long as tabs.
    /// </summary>
    public virtual void RefreshTab()
    {

        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].Close();
            tabSelects[i].sprite = tabSelectOff;
        }

        // currentIndex is overwritten even when the default was already open, so the next OpenTab
        // compares against the default.
        currentIndex = defaultIndex;
        tabs[currentIndex].Open();
        tabSelects[currentIndex].sprite = tabSelectOn;
    }

    public void OpenTab(int tabIndex)
    {
        if (currentIndex != tabIndex)
        {
            tabs[currentIndex].Close();
            if (tabSelects.Length > 0)
            {
                tabSelects[currentIndex].sprite = tabSelectOff;
            }
            currentIndex = tabIndex;
            tabs[currentIndex].Open();
            if (tabSelects.Length > 0)
            {
                tabSelects[currentIndex].sprite = tabSelectOn;
            }
        }
        else
        {
            tabs[tabIndex].RefreshTab();
        }

        OnSelectTab(tabIndex);
    }

    protected virtual void OnSelectTab(int index)
    {

    }

    public T GetTab<T>(int tabIndex) where T : Tab
    {
        return tabs[tabIndex] as T;
    }
}
