/*
 * Each test starts the game scene with Play.Start, then builds rule assets in code and checks them
 * against that scene. The tests cover conditions against their Not forms as effects change flags,
 * items and the day, and the choice of a character's conditional dialogue. They also check how
 * DialogueManager ends a dialogue and when it raises OnDialogueEnded, DayManager visibility and
 * music across days, the lock-door effect and the mouse-sensitivity floor.
 */
using System.Collections.Generic;
using common;
using Core;
using DialogueSystem.ScriptableObjects;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, played in the same scene.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Builds an in-memory ScriptableObject and runs the optional setter on it, so tests configure
    /// assets without asset files. A null setter is skipped by the ?. call.
    /// </summary>
    private static T Asset<T>(System.Action<T> set = null) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        set?.Invoke(asset);
        return asset;
    }

    [Fact]
    public void EachConditionKindAndItsNotForm()
    {
        Play.Start();
        var hasFlag = Asset<HasFlagCondition>(c => c.flag = "rule_flag");
        var notFlag = Asset<NotFlagCondition>(c => c.flag = "rule_flag");
        // Removing the flag first makes the starting state unset, whatever state the scene began
        // with.
        GameFlags.Remove("rule_flag");
        Assert.False(hasFlag.IsMet());
        Assert.True(notFlag.IsMet());
        Asset<SetFlagEffect>(e => e.flag = "rule_flag").Apply();
        Assert.True(hasFlag.IsMet());
        Assert.False(notFlag.IsMet());
        Asset<ClearFlagEffect>(e => e.flag = "rule_flag").Apply();
        Assert.False(hasFlag.IsMet());

        var hasItem = Asset<HasItemCondition>(c => c.itemId = "coin");
        var notItem = Asset<NotItemCondition>(c => c.itemId = "coin");
        // The start state is expected to hold no coin, so only the Not form holds until
        // AddItemEffect runs.
        Assert.False(hasItem.IsMet());
        Assert.True(notItem.IsMet());
        Asset<AddItemEffect>(e => e.itemId = "coin").Apply();
        Assert.True(hasItem.IsMet());
        Assert.False(notItem.IsMet());
        Asset<RemoveItemEffect>(e => e.itemId = "coin").Apply();
        Assert.True(notItem.IsMet());

        // With day 2 and the start day, DayPassed fails; once currentDay is set to 2, it holds, so
        // the check counts the day itself as passed.
        var dayPassed = Asset<DayPassed>(c => c.day = 2);
        var notDayPassed = Asset<NotDayPassed>(c => c.day = 2);
        Assert.False(dayPassed.IsMet());
        Assert.True(notDayPassed.IsMet());
        TimeManager.Instance.currentDay = 2;
        Assert.True(dayPassed.IsMet());
        Assert.False(notDayPassed.IsMet());

        // With no Inventory, NotItemCondition logs its error and is not met.
        Object.Destroy(Inventory.Instance.gameObject);
        Assert.False(notItem.IsMet());
    }

    [Fact]
    public void ConditionalDialoguesAreTakenInListOrderAndAllTheirConditionsMustHold()
    {
        var game = Play.Start();
        // Day 1 already holds at the start, while day 9 cannot hold, so each list below is met or
        // unmet as intended.
        var met = Asset<DayPassed>(c => c.day = 1);
        var unmet = Asset<DayPassed>(c => c.day = 9);
        Dialogue Says(string text) => Asset<Dialogue>(d => d.startNode = Asset<DialogueNode>(n => n.text = text));
        var trigger = game.Character.GetComponent<DialogueSystem.DialogueTrigger>();
        // The first entry fails because every condition must hold and unmet does not. The empty
        // list holds, so "second" is taken even though "third" would also match later.
        trigger.conditionalDialogues = new List<ConditionalDialogue>
        {
            new() { conditions = new List<Condition> { met, unmet }, dialogue = Says("first") },
            new() { conditions = new List<Condition>(), dialogue = Says("second") },
            new() { conditions = new List<Condition> { met }, dialogue = Says("third") },
        };

        game.Do("press e");
        Assert.Equal("second", game.NodeText.text);
    }

    [Fact]
    public void DialogueManagerEndsOnFailedConditionsAndOnlyAFullEndRaisesTheEvent()
    {
        Play.Start();
        int ended = 0;
        DialogueManager.Instance.OnDialogueEnded += () => ended++;
        // The flag is never set, so this node's only condition fails when the node is reached.
        var failing = Asset<DialogueNode>(n => n.conditions.Add(Asset<HasFlagCondition>(c => c.flag = "never_set")));
        var plainEnd = Asset<DialogueNode>(n => n.endDialogue = true);
        var fullEnd = Asset<DialogueNode>(n => n.fullEndDialogue = true);

        // A start node whose conditions fail ends the dialogue at once, leaving it inactive.
        DialogueManager.Instance.StartDialogue(Asset<Dialogue>(d => d.startNode = failing));
        Assert.False(DialogueManager.Instance.IsDialogueActive);
        DialogueManager.Instance.StartDialogue(Asset<Dialogue>(d => d.startNode = plainEnd));
        Assert.False(DialogueManager.Instance.IsDialogueActive);
        // A plain endDialogue node ends the dialogue without raising OnDialogueEnded.
        Assert.Equal(0, ended);

        DialogueManager.Instance.StartDialogue(Asset<Dialogue>(d => d.startNode = fullEnd));
        Assert.False(DialogueManager.Instance.IsDialogueActive);
        // Only fullEndDialogue raises the event, taking the counter from 0 to 1.
        Assert.Equal(1, ended);
    }

    [Fact]
    public void DayManagerShowsAndHidesByDayAndPlaysTheLastClipReached()
    {
        var game = Play.Start();
        // On day 1 the day-two object starts hidden and the day-three object starts shown.
        Assert.False(game.DayTwoObject.activeSelf);
        Assert.True(game.DayThreeObject.activeSelf);
        Assert.Equal("music_day1", game.Music.clip.name);

        // Two skips take currentDay from 1 to 3, with a wait between them.
        TimeManager.Instance.SkipDay();
        game.Do("wait 1");
        TimeManager.Instance.SkipDay();
        Assert.Equal(3, TimeManager.Instance.currentDay);
        Assert.True(game.DayTwoObject.activeSelf);
        Assert.False(game.DayThreeObject.activeSelf);
        // On day 3 the expected clip is music_day2, the last clip reached by then.
        Assert.Equal("music_day2", game.Music.clip.name);
    }

    [Fact]
    public void OpenLockDoorEffectHidesAPlainLockAndClosingKeepsALockWithACleaner()
    {
        var game = Play.Start();
        var bar = new GameObject("Bar");
        var effect = Asset<OpenLockDoorEffect>(e => e.LockerObject = bar);
        effect.DoorObject = game.Door;
        // With IsActive left at its default, Apply opens the door: OpenDoor is enabled and the
        // locker object is hidden.
        effect.Apply();
        Assert.True(game.Door.GetComponent<OpenDoor>().enabled);
        Assert.False(bar.activeSelf);

        effect.IsActive = false;
        // With IsActive false, Apply closes the door: its collider is disabled and the locker
        // object is shown again.
        effect.Apply();
        Assert.False(game.Door.GetComponent<Collider>().enabled);
        Assert.True(bar.activeSelf);

        // Closing does not hand the lock to its cleaner, so the next E leaves it in place.
        effect.LockerObject = game.Lock;
        effect.Apply();
        game.Do("look 900 0", "press e", "wait 1");
        Assert.True(game.Lock.GetComponent<Collider>().enabled);
        Assert.True(game.Lock.activeSelf);
    }

    [Fact]
    public void MouseSensitivityNeverFallsBelowItsFloor()
    {
        // Setting the sensitivity slider to 0 still turns the view, and the expected facing of 1
        // after looking 100 shows the floor is applied.
        var game = Play.Start().Do("press escape", "slider sensitivity 0", "press escape", "look 100 0");
        Assert.Equal(1f, game.Facing());
    }
}
