/*
 * Exercises the kit's library code directly, without loading scenes: manager save and cloud text,
 * data lookups, pooled sound instances, value hashing, secured numbers, tabs, selection groups, ad
 * and purchase wrappers, single system instances and level maps. Make builds a bare GameObject
 * with one component, and PrefabHolder supplies an inactive parent, so objects placed under it
 * stay inactive like prefabs. Private fields are filled through Scenes.Set or reflection before
 * each object's Init or Load runs. Tests that need frames advance them with EngineLoop.RunFrame at
 * 1/60 s.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The kit's library jobs, called as their callers would, and the map rules.
/// </summary>
public class LibraryTests
{
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static Transform PrefabHolder()
    {
        GameObject holder = new GameObject("Prefabs");
        // Objects placed under this inactive holder are not active in the hierarchy, which keeps
        // them from running as live scene objects.
        holder.SetActive(false);
        return holder.transform;
    }

    #region Player data and data dictionaries

    /// <summary>
    /// Records every lifecycle call in order and keeps the dictionary it receives from a download,
    /// so the test can check both.
    /// </summary>
    class Module : BaseManager
    {
        public readonly List<string> calls = new List<string>();
        public Dictionary<string, string> downloaded;

        public override void Load() { calls.Add("Load"); }
        public override void Setup() { calls.Add("Setup"); }
        public override void Save() { calls.Add("Save"); }

        public override void CollectUploadData(Dictionary<string, string> dicts)
        {
            // The two pairs added here form the cloud text expected below, in insertion order.
            dicts.Add("level", "7");
            dicts.Add("coins", "120");
        }

        public override void PopulateDownloadData(Dictionary<string, string> dicts)
        {
            downloaded = dicts;
        }
    }

    [Fact]
    public void ManagersLoadSetUpSaveAndPackCloudText()
    {
        Managers managers = new Managers();
        Module module = new Module();
        ((Dictionary<byte, BaseManager>)typeof(Managers).GetField("managers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(managers)).Add(1, module);

        managers.LoadData();
        // Loading calls Load and then Setup on the module.
        Assert.Equal(new[] { "Load", "Setup" }, module.calls);
        Assert.Same(module, managers.Get<Module>(1));
        Assert.Null(managers.Get<Module>(2));

        string cloud = managers.CollectUploadData();
        // Each pair is written as key, "##key##", value, and pairs are joined by "@@cloudSep@@".
        Assert.Equal("level##key##7@@cloudSep@@coins##key##120", cloud);
        managers.PopulateDownloadData(cloud);
        Assert.Equal("120", module.downloaded["coins"]);
        Assert.Equal(2, module.downloaded.Count);
        // Reading the text back gives the module both pairs, then calls Setup and Save again, so
        // four calls are recorded in all.
        Assert.Equal(new[] { "Load", "Setup", "Setup", "Save" }, module.calls);
    }

    class Unit : DataUnitStatic
    {
    }

    class UnitDictionary : BaseDataDictionaryStatic<Unit>
    {
        /// <summary>
        /// Static, so it counts Init calls across the whole test process.
        /// </summary>
        public static int inits;

        public override void Init()
        {
            inits++;
        }
    }

    class GenericUnit : DataUnitGeneric
    {
    }

    [Fact]
    public void DataLoaderFillsDatasOnceAndDictionariesLookUpByIdAndCode()
    {
        UnitDictionary prefab = Make<UnitDictionary>("Units", PrefabHolder());
        // Two units share Id 2, which shows how lookups handle a duplicate id.
        prefab.Datas = new List<Unit> { new Unit { Id = 1, CodeId = "a" }, new Unit { Id = 2, CodeId = "b" }, new Unit { Id = 2, CodeId = "c" } };
        DataLoader loader = Make<DataLoader>("Loader");
        Scenes.Set(loader, "datas", new[] { prefab.gameObject });

        loader.LoadData();
        // A second LoadData does not initialise the dictionaries again: Init still ran only once.
        loader.LoadData();
        Assert.True(Datas.IsInited);
        Assert.Equal(1, UnitDictionary.inits);

        // Id 2 finds "b", the first of the two units with that id, not "c".
        Assert.Equal("b", prefab.Get(2).CodeId);
        Assert.Equal(2, prefab.Get("b").Id);
        Assert.Null(prefab.Get(3));
        BaseDataCollection<Unit> collection = new BaseDataCollection<Unit>();
        // The collection reads the same list through its private "collections" field; code "c" is
        // still found by its code.
        Scenes.Set(collection, "collections", prefab.Datas);
        Assert.Equal("c", collection.Get("c").CodeId);
        Assert.Null(collection.Get(4));

        BaseDataDictionaryGeneric<GenericUnit> generic = Make<BaseDataDictionaryGeneric<GenericUnit>>("Generic");
        GenericUnit unit = Make<GenericUnit>("Unit");
        // Generic units are components whose id and code are set as fields and looked up the same
        // way as the static units.
        unit.id = 5;
        unit.codeId = "e";
        generic.Datas = new List<GenericUnit> { unit };
        Assert.Same(unit, generic.Get("e"));
        Assert.Null(generic.Get(6));
    }

    [Fact]
    public void FactoryReusesAFreeInstanceBeforeMakingOne()
    {
        Transform prefabs = PrefabHolder();
        SoundInstance prefab = Make<SoundInstance>("Sound", prefabs);
        Scenes.Set(prefab, "m_source", prefab.gameObject.AddComponent<AudioSource>());
        SoundInstanceFactory factory = Make<SoundInstanceFactory>("Factory");
        // One instance is made in advance so the first GetInstance has a free one to hand back.
        factory.preloadInstance = 1;
        Scenes.Set(factory, "prefab", prefab.gameObject);
        factory.Init();
        AudioClip clip = new AudioClip { name = "clip", length = 1 };

        SoundInstance first = factory.GetInstance();
        // An instance without a clip still counts as free, so asking again returns the same one.
        Assert.Same(first, factory.GetInstance());
        first.SetClip(clip);
        // Once the first instance holds a clip it is busy, so a new instance is made.
        SoundInstance second = factory.GetInstance();
        Assert.NotSame(first, second);
        factory.ClearAll();
        // Clearing frees every instance, so the first one is handed out again.
        Assert.Same(first, factory.GetInstance());
    }

    #endregion

    #region Security and UI kit

    class Watched : SecureUnit
    {
        public int value;

        /// <summary>
        /// The hash depends only on value, so changing value changes the hash.
        /// </summary>
        public override long GetHash()
        {
            HashUnit hash = new HashUnit();
            hash.Init();
            hash.Hash(value);
            return hash.Value;
        }
    }

    [Fact]
    public void SecurityCenterFlagsAValueChangedWithoutBeingMarkedDirty()
    {
        SecurityCenter center = new SecurityCenter();
        int detected = 0;
        center.OnCheatingDetected += () => detected++;
        Watched honest = new Watched();
        Watched cheated = new Watched();
        center.AddSecure(honest);
        center.AddSecure(cheated);

        honest.value = 10;
        // Marking the unit dirty and forcing a new hash records the change as expected, so no
        // cheating is reported.
        honest.IsDirty = true;
        center.ForceRecalculateHash(honest);
        Assert.False(center.IsCheating());

        cheated.value = 99;
        // 300 frames at 1/60 s give 5 seconds for the center's checks to compare the stored hash
        // with the changed value.
        for (int i = 0; i < 300; i++)
        {
            EngineLoop.RunFrame(1f / 60f);
        }
        Assert.True(center.IsCheating());
        Assert.True(center.IsCheatingDetected);
        // The event fires exactly once even though the checks run over many frames.
        Assert.Equal(1, detected);
    }

    [Fact]
    public void SecuredNumbersReadBackWhatWasStored()
    {
        // Range limits and a fraction check that each type reads back exactly the value it was
        // given.
        SecuredInt i = new SecuredInt { Value = int.MaxValue };
        SecuredLong l = new SecuredLong { Value = long.MinValue + 5 };
        SecuredFloat f = new SecuredFloat { Value = 3.5f };
        SecuredDouble d = new SecuredDouble { Value = 0.25 };

        Assert.Equal(int.MaxValue, i.Value);
        Assert.Equal(long.MinValue + 5, l.Value);
        Assert.Equal(3.5f, f.Value);
        Assert.Equal(0.25, d.Value);
    }

    class Page : Tab
    {
        public int refreshes;

        public override void RefreshTab()
        {
            refreshes++;
        }
    }

    static Page[] Pages(Component owner)
    {
        return new[] { Make<Page>("Page0", owner.transform), Make<Page>("Page1", owner.transform) };
    }

    [Fact]
    public void TabsOpenTheDefaultSwitchAndRefreshTheCurrentOne()
    {
        Sprite on = new Sprite("on");
        Sprite off = new Sprite("off");

        PanelTab panel = Make<PanelTab>("PanelTab");
        Page[] panelPages = Pages(panel);
        Scenes.Set(panel, "tabs", panelPages);
        Scenes.Set(panel, "tabSelects", new Image[0]);
        // OnPostInit sets up the panel's tabs before Open shows the first tab.
        panel.OnPostInit();
        panel.Open();
        Assert.True(panelPages[0].isActive);
        Assert.False(panelPages[1].isActive);
        panel.OpenTab(1);
        Assert.False(panelPages[0].isActive);
        Assert.True(panelPages[1].isActive);
        // Opening tab 1 twice leaves it refreshed exactly once.
        panel.OpenTab(1);
        Assert.Equal(1, panelPages[1].refreshes);

        PopupTab popup = Make<PopupTab>("PopupTab");
        Page[] popupPages = Pages(popup);
        Image[] selects = new[] { Make<Image>("Select0"), Make<Image>("Select1") };
        Scenes.Set(popup, "tabs", popupPages);
        Scenes.Set(popup, "tabSelects", selects);
        Scenes.Set(popup, "tabSelectOn", on);
        Scenes.Set(popup, "tabSelectOff", off);
        // A default index of 1 makes Show open the second page and mark the second select image
        // with the "on" sprite.
        Scenes.Set(popup, "defaultIndex", 1);
        popup.Show();
        Assert.True(popupPages[1].isActive);
        Assert.Equal(new[] { off, on }, new[] { selects[0].sprite, selects[1].sprite });
        popup.OpenTab(0);
        Assert.Equal(new[] { on, off }, new[] { selects[0].sprite, selects[1].sprite });

        TabGroup group = Make<TabGroup>("TabGroup");
        Page[] groupPages = Pages(group);
        Scenes.Set(group, "tabs", groupPages);
        Scenes.Set(group, "tabSelects", new Image[0]);
        group.Init();
        // Init alone leaves every page hidden; the first page appears only when RefreshTab runs.
        Assert.False(groupPages[0].isActive);
        group.RefreshTab();
        Assert.True(groupPages[0].isActive);
    }

    class Choice : SelectionElement
    {
        public bool selected;

        /// <summary>
        /// Stores the latest selected state so the test can read each choice's state directly.
        /// </summary>
        protected override void OnSelected(bool selected)
        {
            this.selected = selected;
        }
    }

    class Choices : SelectionGroup<Choice>
    {
    }

    /// <summary>
    /// Expected events: without select-none only the first click is reported; with it the second
    /// click also reports a change to nothing.
    /// </summary>
    [Theory]
    [InlineData(false, "1")]
    [InlineData(true, "1,none")]
    public void SelectionKeepsOneChoiceAndClearsOnASecondClickOnlyWithSelectNone(bool allowSelectNone, string events)
    {
        Choices group = Make<Choices>("Choices");
        Choice[] choices = new[] { Make<Choice>("A"), Make<Choice>("B") };
        Scenes.Set(group, "elements", choices);
        Scenes.Set(group, "allowSelectNone", allowSelectNone);
        List<string> changes = new List<string>();
        // Each change is recorded as the index of the chosen element, or "none" when the selection
        // is cleared.
        group.OnSelectionChange += c => changes.Add(c == null ? "none" : Array.IndexOf(choices, c).ToString());
        group.Init();
        // SetDefault adds no entry to the recorded changes; the list starts with the first click.
        group.SetDefault();

        choices[1].OnClick();
        Assert.True(choices[1].selected);
        Assert.False(choices[0].selected);
        // A second click on the chosen element clears it only when allowSelectNone is set;
        // otherwise it stays chosen.
        choices[1].OnClick();

        Assert.Equal(!allowSelectNone, choices[1].selected);
        Assert.Equal(allowSelectNone ? null : choices[1], group.GetSelected());
        Assert.Equal(events, string.Join(",", changes));
    }

    public class JavaPurchase
    {
        /// <summary>
        /// Starts at -1 until recordResolution stores a value.
        /// </summary>
        int resolution = -1;

        public int getResolution()
        {
            return resolution;
        }

        public string getProductId()
        {
            return "coins";
        }

        public void recordResolution(int value)
        {
            resolution = value;
        }
    }

    [Fact]
    public void AdAndPurchaseWrappersHandOnTheServicesResults()
    {
        VideoAds ads = Make<VideoAds>("Ads");
        bool? rewarded = null;
        // Advertisement.isSupported is a static property, so it is set through reflection on a
        // null target.
        typeof(UnityEngine.Advertisements.Advertisement).GetProperty("isSupported").SetValue(null, false);
        // Before Setup, ShowVideo reports false to its callback straight away.
        ads.ShowVideo(string.Empty, result => rewarded = result);
        Assert.False(rewarded);
        ads.Setup();
        // After Setup the ad counts as available and the callback receives true.
        ads.ShowVideo(string.Empty, result => rewarded = result);
        Assert.True(ads.IsAvailable());
        Assert.True(rewarded);

        // The Java object is built from this assembly's JavaPurchase type, so its method calls
        // reach the class above.
        AndroidJavaObject java = new AndroidJavaObject(typeof(JavaPurchase).AssemblyQualifiedName);
        Type wrapper = typeof(VideoAds).Assembly.GetType("GoogleMobileAds.Android.CustomInAppPurchase");
        // The wrapper type is looked up by name in the assembly that holds VideoAds and built
        // around the Java object.
        GoogleMobileAds.Api.ICustomInAppPurchase purchase = (GoogleMobileAds.Api.ICustomInAppPurchase)Activator.CreateInstance(wrapper, java);
        purchase.RecordResolution(GoogleMobileAds.Api.PurchaseResolutionType.Invalid);
        Assert.Equal("coins", purchase.ProductId);
        // The wrapper passes the resolution to recordResolution as its integer value.
        Assert.Equal((int)GoogleMobileAds.Api.PurchaseResolutionType.Invalid, java.Call<int>("getResolution"));
    }

    #endregion

    class SampleSystem : SingletonSystem<SampleSystem>
    {
    }

    [Fact]
    public void ASystemCopyDestroysItselfAndLeavesTheFirstRegistered()
    {
        SampleSystem first = Make<SampleSystem>("First");
        Make<SampleSystem>("Copy");
        // The copy made in the same frame as the first one is dealt with when this frame runs, and
        // the first stays the instance.
        EngineLoop.RunFrame(1f / 60f);
        SampleSystem later = Make<SampleSystem>("Later");
        EngineLoop.RunFrame(1f / 60f);

        // Uses == rather than Assert.Null because a destroyed Unity object compares equal to null
        // through its overloaded operator but is still a real reference.
        Assert.True(later == null);
        Assert.Same(first, SampleSystem.Instance);
    }

    [Fact]
    public void MapsReadRowsFromTheFileEndAndSetTheTargetScore()
    {
        GameObject go = new GameObject("Map");
        // The object stays inactive so its components are only set up by the calls below.
        go.SetActive(false);
        GameplayManager manager = go.AddComponent<GameplayManager>();
        GameplaySave save = go.AddComponent<GameplaySave>();
        GameplayMap map = go.AddComponent<GameplayMap>();
        Scenes.Set(manager, "save", save);
        Scenes.Set(map, "gameLevelFile", "levels");
        // The map must be given the manager before LoadMap, which reads the level from the
        // manager's save.
        map.Init(manager);

        save.level = 1;
        map.LoadMap();
        // Level 1 has 9 layers, cell (4, 7) has type 1 and score 1, a target score of 10 and 3
        // starting balls.
        Assert.Equal(9, map.map.maxLayer);
        Assert.Equal(1, map.map.GetTypeLayerInfo(4, 7));
        Assert.Equal(1, map.map.GetScoreLayerInfo(4, 7));
        Assert.Equal(10, map.mapScore);
        Assert.Equal(3, map.GetStartingBallCount());

        save.level = 6;
        map.LoadMap();
        Assert.Equal(660, map.mapScore);

        // Every level up to Scenes.LevelCount must load with at least one layer and at least one
        // starting ball.
        for (save.level = 1; save.level <= Scenes.LevelCount; save.level++)
        {
            map.LoadMap();
            Assert.True(map.map.maxLayer > 0);
            Assert.True(map.GetStartingBallCount() > 0);
        }
    }
}
