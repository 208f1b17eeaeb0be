/*
 * Checks what follows the end of a match: the settlement panel's ranking, title and coin award,
 * the video reward that pays extra coins once, playing again through matchmaking, and the ad log
 * lines around the start screen. Each test drives the game with the host's text commands through
 * Run, reads widgets by scene path and reads saved coins through PlayerPrefs. PlayToTheEnd is the
 * shared path: it starts a match, lets the clock run out with the player invulnerable and moved
 * aside, and fixes the player's score just before the end so the settlement is predictable.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AfterMatchTests : GameTest
{
    /// <summary>
    /// Lies outside the ±20 square that the AI tests expect players to be brought back into, so the
    /// player is kept apart from the others for the last second.
    /// </summary>
    static readonly Vector3 Away = new Vector3(-30, -30, 0);

    /// <summary>Plays a match to its end, with the given score for the player just before it.</summary>
    static void PlayToTheEnd(int score)
    {
        StartMatch();
        Self.B_invulnerability = true;
        // StartMatch leaves about 0.2 s played, so this reaches about 89.7 s; the wait of 1 s
        // below then crosses the 90 s end (the timer starts at "1:30").
        Run("wait 89.5");
        Self.transform.position = Away;
        // The score is set after the player is moved, so it is what the settlement ranks and turns
        // into coins.
        Self.I_score = score;
        Run("wait 1");
        Assert.True(Game.B_gameOver);
        Assert.True(Shown("Canvas/PanelSettle"));
    }

    [Fact]
    public void Settle_TopThreeWithPictures_WinTitle_ScoreAddedToCoins()
    {
        // 999 points put the player first, so the own row sits in the top three and the separate
        // "rankMe" row stays hidden.
        PlayToTheEnd(999);
        Assert.Equal(1, Self.I_rankNum);
        Assert.Equal(Self.Str_name, TextOf("Canvas/PanelSettle/rankNames/rank1"));
        Assert.Equal(Self.Str_name, TextOf("Canvas/PanelSettle/rank_list/rank1/name"));
        Assert.Equal("999分", TextOf("Canvas/PanelSettle/rank_list/rank1/score"));
        Assert.Equal("x" + Self.I_killEnemyNum, TextOf("Canvas/PanelSettle/rank_list/rank1/kill"));
        Assert.Equal("x" + Self.I_deadNum, TextOf("Canvas/PanelSettle/rank_list/rank1/dead"));
        Assert.True(Shown("Canvas/PanelSettle/rank_list/rank1/rankMeBg"));
        // The all-player list is kept sorted by score, so index 1 is the second-ranked player
        // whose name and category picture fill the rank2 slots.
        IPlayer second = Players.list_playerAll[1];
        Assert.Equal(second.Str_name, TextOf("Canvas/PanelSettle/rankNames/rank2"));
        Assert.Equal(second.E_trashType.ToString(), SpriteOf("Canvas/PanelSettle/rankIcon/Mask/rank2"));
        Assert.False(Shown("Canvas/PanelSettle/rank_list/rankMe"));
        // A top-three finish gives the "shangban" title picture; the next test expects "jiayou"
        // for fourth or worse.
        Assert.Equal("shangban", SpriteOf("Canvas/PanelSettle/imageTitle"));
        Assert.True(Game.rapidBlurEffect.enabled && Shown("Canvas/BtnBack"));

        // The coins won equal the score: 999 shown on the panel and as the new total.
        Assert.Equal("x 999", TextOf("Canvas/PanelSettle/TextCoin"));
        Assert.Equal("999", TextOf("Canvas/CoinBG/TextCoin"));
        // Runs the setup again on the same data folder, so the start screen shows the coins saved
        // during the match.
        Restart();
        Assert.Equal("999", TextOf("Canvas/TextCoin"));
    }

    [Fact]
    public void Settle_FourthOrWorseShowsOwnRowAndKeepGoingTitle_ZeroScoreVideoPays30()
    {
        StartMatch();
        Self.B_invulnerability = true;
        Run("wait 89.5");
        Self.transform.position = Away;
        Self.I_score = 0;
        // The first three AIs get 300, 200 and 100, all above the player's 0, so the player ranks
        // fourth or lower.
        for (int i = 0; i < 3; i++)
            Players.list_playerAI[i].I_score = 300 - 100 * i;
        Run("wait 1");
        Assert.True(Shown("Canvas/PanelSettle/rank_list/rankMe"));
        Assert.True(Self.I_rankNum >= 4);
        Assert.Equal(Self.I_rankNum.ToString(), TextOf("Canvas/PanelSettle/rank_list/rankMe/rank"));
        Assert.Equal(Self.Str_name, TextOf("Canvas/PanelSettle/rank_list/rankMe/name"));
        Assert.Equal("jiayou", SpriteOf("Canvas/PanelSettle/imageTitle"));
        Assert.Equal(Players.list_playerAI[0].Str_name, TextOf("Canvas/PanelSettle/rankNames/rank1"));

        // With a score of 0, doubling would pay nothing; the claim instead pays 30, as the saved
        // coins show.
        Run("click Canvas/PanelSettle/BtnVideoAD", "click Canvas/PanelReward/BtnVideoADReward", "wait 3");
        Assert.Equal(30, PlayerPrefs.GetInt("PlayerSelfCoin"));
        Assert.Equal("30", TextOf("Canvas/CoinBG/TextCoin"));
    }

    [Fact]
    public void VideoReward_OpensTheRewardPanel_ClaimAddsDoubleTheScoreOnce()
    {
        // A score of 40 is saved as 40 coins at the end, before any video.
        PlayToTheEnd(40);
        Assert.Equal(40, PlayerPrefs.GetInt("PlayerSelfCoin"));
        Run("click Canvas/PanelSettle/BtnVideoAD");
        Assert.Equal(1, Count("[ad] video ad would show; counted as watched"));
        Assert.False(Shown("Canvas/PanelSettle"));
        Assert.True(Shown("Canvas/PanelReward"));

        Run("click Canvas/PanelReward/BtnVideoADReward");
        // The claim adds double the score: 40 + 2 × 40 = 120, saved at once.
        Assert.Equal(120, PlayerPrefs.GetInt("PlayerSelfCoin"));
        Assert.True(Shown("Canvas/PanelReward/RewardCoins"));
        Run("wait 1");
        // The shown total counts up over time, so after 1 s it lies strictly between the old 40
        // and the new 120, and after 3 s in all it reaches 120.
        int shown = int.Parse(TextOf("Canvas/CoinBG/TextCoin"));
        Assert.InRange(shown, 41, 119);
        Run("wait 2");
        Assert.Equal("120", TextOf("Canvas/CoinBG/TextCoin"));
        Assert.All(Obj("Canvas/PanelReward/RewardCoins").transform.Cast<Transform>(), coin => Assert.False(coin.gameObject.activeSelf));
        // Run returns the host's reply; the claim button is hidden after use, so a second click is
        // refused and the coins stay at 120.
        Assert.Equal("Canvas/PanelReward/BtnVideoADReward is not shown", Run("click Canvas/PanelReward/BtnVideoADReward"));
        Assert.Equal(120, PlayerPrefs.GetInt("PlayerSelfCoin"));
    }

    [Fact]
    public void PlayAgain_GoesThroughMatchmakingIntoAFreshMatch_BackReturnsToStartWithNoListenerLeft()
    {
        PlayToTheEnd(10);
        // Kept from the first round to check below that it compares equal to null once the new
        // matchmaking scene has loaded.
        MachManager firstMach = UnitySingleton<MachManager>.Instance;
        Run("click Canvas/PanelSettle/BtnStartGame");
        Assert.Equal("MachScene", Engine.SceneName);
        Assert.True(firstMach == null);
        // Matchmaking takes under 2.6 s, after which a fresh match starts with the full clock,
        // eight players and the score back at 0.
        Run("wait 2.6");
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.False(Game.B_gameOver);
        Assert.Equal("1:30", TextOf("Canvas/TextGameTime"));
        Assert.Equal(8, Players.list_playerAll.Count);
        Assert.Equal(0, Self.I_score);

        // 91 s runs the whole second match out, so the back button is shown.
        Run("wait 91", "click Canvas/BtnBack");
        Assert.Equal("StartScene", Engine.SceneName);
        Assert.Equal(PlayerPrefs.GetInt("PlayerSelfCoin").ToString(), TextOf("Canvas/TextCoin"));
        // Reads the private static listener table of EventCenter by reflection; it must be empty,
        // so no scene left a listener behind.
        var listeners = (IDictionary)typeof(EventCenter).GetField("m_EventTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.Empty(listeners);
    }

    [Fact]
    public void Ads_SplashOnFirstStartOnly_BannerAfter30sAndOnResume_EscapeQuits()
    {
        const string banner = "[ad] banner ad would show";
        // The splash ad is logged once when the game first starts.
        Assert.Equal(1, Count("[ad] splash ad would show"));
        // Pausing and resuming before the banner has appeared logs neither a banner nor the pause
        // message.
        Run("pause", "resume");
        Assert.DoesNotContain(Engine.Lines, l => l.Contains("banner") || l.Contains("paused"));
        // The banner first appears 30 s after start: none at 28 s, one at 30 s.
        Run("wait 28");
        Assert.Equal(0, Count(banner));
        Run("wait 2");
        Assert.Equal(1, Count(banner));

        int banners = Count(banner);
        // Pausing hides the banner, and resuming shows it again, adding one more banner line.
        Run("pause");
        Assert.Equal(1, Count("[ad] app paused: banner ad hidden"));
        Run("resume");
        Assert.Equal(banners + 1, Count(banner));

        PlayToTheEnd(0);
        Run("click Canvas/BtnBack");
        Assert.Equal("StartScene", Engine.SceneName);
        // Returning to the start screen after a match does not show the splash ad again.
        Assert.Equal(1, Count("[ad] splash ad would show"));
        Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }
}
