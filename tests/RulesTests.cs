/*
 * Tests two game rules through the shared test base: how eating garbage and being attacked change
 * the player's size and score, and how EventCenter delivers typed broadcasts to listeners. Both
 * tests call the real game objects directly rather than going through UI commands.
 */
using System.Collections.Generic;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void Size_CappedAtOne_ShownNoSmallerThanMinimum_ScoreNeverNegative()
    {
        StartMatch();
        // A scale of 0.99 would pass 1 after eating, so the stored scale and the displayed height
        // must both stop at exactly 1.
        Self.F_originalScale = 0.99f;
        Self.EatGarbage(false);
        Assert.Equal(1f, Self.F_originalScale);
        Assert.Equal(1f, Self.transform.localScale.y);

        // Once attacked, the stored scale stays at 0.13 while the displayed height is 0.14, a
        // floor on the shown size; a score of 3 ends at 0, never below.
        Self.F_originalScale = 0.13f;
        Self.I_score = 3;
        Self.BeAttacked();
        Assert.Equal(0.13f, Self.F_originalScale);
        Assert.Equal(0.14f, Self.transform.localScale.y);
        Assert.Equal(0, Self.I_score);
    }

    [Fact]
    public void Events_TypedListenersGetTheirArguments_RemovingOrBroadcastingUnknownDoesNothing()
    {
        var got = new List<string>();
        System.Action<string, int> listener = (s, i) => got.Add(s + i);
        // Removing a listener that was never added, and broadcasting an event nobody listens to,
        // must both finish without throwing.
        EventCenter.RemoveListener(EGameEvent.eGameEvent_UITipShow, (string s) => { });
        EventCenter.Broadcast(EGameEvent.eGameEvent_TenScondTip);
        EventCenter.AddListener(EGameEvent.eGameEvent_UIKillShow, listener);
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIKillShow, "a", 1);
        // After removal the "b", 2 broadcast reaches no one, so only "a1" is recorded.
        EventCenter.RemoveListener(EGameEvent.eGameEvent_UIKillShow, listener);
        EventCenter.Broadcast(EGameEvent.eGameEvent_UIKillShow, "b", 2);
        Assert.Equal(new[] { "a1" }, got);
    }
}
