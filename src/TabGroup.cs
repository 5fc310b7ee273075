/*
 * Standalone tab switcher with the same logic as PanelTab, driven directly instead of by a panel.
 * Init initialises every tab. RefreshTab closes the open tabs and returns to defaultIndex. OpenTab
 * switches tabs and selector sprites, or refreshes the current one, and then calls OnSelectTab.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabGroup : MonoBehaviour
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

    public void Init()
    {
        foreach (var tab in tabs)
        {
            tab.Init();
        }
        OnPostInit();
    }

    public virtual void OnPostInit()
    {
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

        // Selector images are optional; an empty array skips every sprite update.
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
        // Example: with tab 0 open, OpenTab(2) closes tab 0, dims selector 0, opens tab 2 and
        // lights selector 2; calling OpenTab(2) again only calls tabs[2].RefreshTab.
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
