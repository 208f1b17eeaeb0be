/*
 * Drives the start screen through text commands passed to Run ("type", "click", "toggle", "wait",
 * "show") and checks what the player sees and what is saved. Nicknames and coins persist in
 * PlayerPrefs across Restart, the music state carries over from the start screen into a match, and
 * the help panels open and close together with the mask and back button. The matchmaking test
 * follows the timed scene flow from the start screen through MachScene to GameScene. The last test
 * saves and loads account data through files under DataDir.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartScreenTests : GameTest
{
    [Fact]
    public void Nickname_DefaultOnFirstStart_TypedNameKeptForNextStartAndMatch()
    {
        // On a first start the default name fills the input field and is already written to
        // PlayerPrefs.
        Assert.Equal("你是什么垃圾", Obj("Canvas/Content/InputFieldNickName").GetComponent<UnityEngine.UI.InputField>().text);
        Assert.Equal("你是什么垃圾", PlayerPrefs.GetString("PlayerSelfName"));

        Run("type Canvas/Content/InputFieldNickName 小明");
        // The typed name must survive a Restart, so it is saved when typed rather than only when
        // the game starts.
        Restart();
        Assert.Equal("小明", Obj("Canvas/Content/InputFieldNickName").GetComponent<UnityEngine.UI.InputField>().text);

        Run("click Canvas/Content/BtnStartGame");
        Assert.Equal("小明", TextOf("Canvas/PlayerSelf/TextPlayerName"));
        // Matchmaking switches to GameScene after 1.1 + 1.2 + 0.3 = 2.6 seconds, the same timing
        // the matchmaking test checks step by step.
        Run("wait 2.6");
        Assert.Equal("小明", Self.Str_name);
        // The rank list holds hidden rows too, so the player's name must appear in a row that is
        // active.
        Assert.Contains(Obj("Canvas/RankList").transform.Cast<Transform>(),
            row => row.gameObject.activeSelf && row.Find("name").GetComponent<UnityEngine.UI.Text>().text == "小明");
    }

    [Fact]
    public void MusicToggle_StopsAndPlaysTheMusic_WhichCarriesOnAcrossScenes()
    {
        Assert.True(UnitySingleton<AudioManager>.Instance.IsPlaying());
        // The show command lists each child's state, so this asserts that the toggle starts in the
        // on position.
        Assert.Contains("ToggleMusic [on]", Run("show Canvas/Content"));

        Run("toggle Canvas/Content/ToggleMusic");
        Assert.False(UnitySingleton<AudioManager>.Instance.IsPlaying());
        Run("toggle Canvas/Content/ToggleMusic");
        Assert.True(UnitySingleton<AudioManager>.Instance.IsPlaying());

        StartMatch();
        Assert.True(UnitySingleton<AudioManager>.Instance.IsPlaying());
        // Exactly one root object may carry AudioManager after the scene change, which shows the
        // start-screen instance was kept and not duplicated.
        Assert.Single(Engine.RootObjects(), o => o.GetComponent<AudioManager>() != null);
    }

    [Fact]
    public void HelpPanels_OpenWithMaskAndBack_BackCloses_CategoryTogglesShowTheirTips()
    {
        Run("click Canvas/Content/BtnPlayInfo");
        Assert.True(Shown("Canvas/PanelPlayInfo") && Shown("Canvas/Mask") && Shown("Canvas/BtnBack"));
        Run("click Canvas/BtnBack");
        Assert.False(Shown("Canvas/PanelPlayInfo") || Shown("Canvas/Mask") || Shown("Canvas/BtnBack"));

        // Toggling something that is hidden returns a message instead of acting, which proves the
        // classify panel starts closed.
        Assert.Equal("Canvas/PanelClassify/ToggleGroup/ToggleWet is not shown", Run("toggle Canvas/PanelClassify/ToggleGroup/ToggleWet"));
        Run("click Canvas/Content/BtnClassify");
        Assert.True(Shown("Canvas/PanelClassify") && Shown("Canvas/Mask") && Shown("Canvas/BtnBack"));
        // Each category toggle swaps the tip image to a sprite named after that category.
        foreach (string category in new[] { "Wet", "Harmful", "Dry", "Recyclable" })
        {
            Run("toggle Canvas/PanelClassify/ToggleGroup/Toggle" + category);
            Assert.Equal(category, SpriteOf("Canvas/PanelClassify/ImageGarbageTip"));
        }
        // Turning a toggle off leaves the last tip in place.
        Run("toggle Canvas/PanelClassify/ToggleGroup/ToggleWet");
        Assert.Equal("Recyclable", SpriteOf("Canvas/PanelClassify/ImageGarbageTip"));
        Run("click Canvas/BtnBack");
        Assert.False(Shown("Canvas/PanelClassify"));
    }

    [Fact]
    public void Coins_ShownFromSavedCoins()
    {
        // With no saved coins the display shows "0".
        Assert.Equal("0", TextOf("Canvas/TextCoin"));
        PlayerPrefs.SetInt("PlayerSelfCoin", 250);
        Restart();
        Assert.Equal("250", TextOf("Canvas/TextCoin"));
    }

    [Fact]
    public void Matchmaking_RandomOwnCategory_RivalsGetTheOthers_DistinctNames_ThenTheGameLoads()
    {
        Run("click Canvas/Content/BtnStartGame");
        Assert.Equal("MachScene", Engine.SceneName);
        MachManager mach = UnitySingleton<MachManager>.Instance;
        Assert.Equal(mach.E_trashSelf.ToString(), SpriteOf("Canvas/PlayerSelf/ImageGarbage"));

        // The rivals get two copies of all four categories, minus the first copy of the player's
        // own. If the player is Dry, that leaves Recyclable, Wet, Harmful, Recyclable, Dry, Wet,
        // Harmful, seven in this order.
        var expected = new List<TrashEnum> { TrashEnum.Recyclable, TrashEnum.Dry, TrashEnum.Wet, TrashEnum.Harmful };
        expected.AddRange(expected.ToList());
        expected.Remove(mach.E_trashSelf);
        Assert.Equal(expected, mach.List_trashEnumAI);

        // At 1.1 seconds the percentage already reads 100, but the last rival slot is still empty.
        Run("wait 1.1");
        Assert.False(Shown("Canvas/PlayerAI6/ImageGarbage"));
        Assert.Equal("100", TextOf("Canvas/TextPercent"));
        // By 2.3 seconds every one of the seven slots shows its category, its name and no spinner.
        Run("wait 1.2");
        for (int i = 0; i < 7; i++)
        {
            Assert.Equal(mach.List_trashEnumAI[i].ToString(), SpriteOf("Canvas/PlayerAI" + i + "/ImageGarbage"));
            Assert.Equal(mach.Array_namePlayerAI[i], TextOf("Canvas/PlayerAI" + i + "/TextPlayerName"));
            Assert.False(Shown("Canvas/PlayerAI" + i + "/rotate"));
        }
        Assert.Equal(7, mach.Array_namePlayerAI.Distinct().Count());

        // The GameScene rivals must keep the matchmaking order of names and categories.
        Run("wait 0.3");
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.Equal(mach.Array_namePlayerAI, Players.list_playerAI.Select(ai => ai.Str_name));
        Assert.Equal(mach.List_trashEnumAI, Players.list_playerAI.Select(ai => ai.E_trashType));
        Assert.Equal(mach.E_trashSelf, Self.E_trashType);
    }

    [Fact]
    public void AccountData_SavedNameLoadsBack_MissingOrEmptyFileGivesNull()
    {
        AccountDataUtil util = Singleton<AccountDataUtil>.Instance;
        Assert.True(util.SaveAccountData(GameDefine.PATH_PLAYER_NAME, "小明"));
        // The second save replaces the first, so loading returns the later name.
        Assert.True(util.SaveAccountData(GameDefine.PATH_PLAYER_NAME, "小红"));
        Assert.Equal("小红", util.LoadAccountData(GameDefine.PATH_PLAYER_NAME));

        Assert.Null(util.LoadAccountData("missing.dat"));
        // A zero-byte file in the data folder loads as null, just like a missing file.
        File.WriteAllBytes(Path.Combine(DataDir, "data", "empty.dat"), new byte[0]);
        Assert.Null(util.LoadAccountData("empty.dat"));
    }
}
