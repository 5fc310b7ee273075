/*
 * Panel that hosts a set of tabs with optional selector images. Every tab is initialised along
 * with the panel, and each opening resets to defaultIndex. OpenTab switches the open tab and swaps
 * the on and off sprites; choosing the current tab again only refreshes it. Both paths end in
 * OnSelectTab.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTab : Panel
{
    [SerializeField]
    protected Tab[] tabs;

    [SerializeField]
    Image[] tabSelects;

    [SerializeField]
    Sprite tabSelectOn, tabSelectOff;


    [SerializeField]
    protected int defaultIndex = 0;

    /// <summary>
    /// Index of the open tab; it starts at zero.
    /// </summary>
    protected int currentIndex;

    public override void OnPostInit()
    {
        foreach (var tab in tabs)
        {
            tab.Init();
        }
    }

    public override void OnPostOpen()
    {
        DefaultActionOnOpen();
    }

    public virtual void DefaultActionOnOpen()
    {
        RefreshTab();
    }

    public virtual void RefreshTab()
    {
        foreach (var tab in tabs)
        {
            if (tab.isActive)
            {
                tab.Close();
            }
        }

        // The previous tab's sprite is turned off before the default one is lit; when both indices
        // match, the second assignment wins and it stays on.
        if (tabSelects.Length > 0)
        {
            tabSelects[currentIndex].sprite = tabSelectOff;
            tabSelects[defaultIndex].sprite = tabSelectOn;
        }
        currentIndex = defaultIndex;
        tabs[currentIndex].Open();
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
