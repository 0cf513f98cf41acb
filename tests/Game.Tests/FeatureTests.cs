/*
 * Plays the game through console commands such as click, hover, leave, enter, frames and axis,
 * passed to Run or Program.Run. It then checks the dialogue each command returns and the state of
 * players, enemy, grid and UI afterwards. Each battle test opens with NewBattle, and the overworld
 * test starts the "overworld" scene instead. The players, the enemy and helpers such as Get,
 * CardButton and FinishRound come from the static import of Play. Players choose one after another
 * and the round plays out only after the last choice, which is why most tests end with Pip
 * defending.
 */
using System.Collections.Generic;
using System.Linq;
using Combat;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>One test for each feature of the battle and the overworld, played as the console plays it.</summary>
public class FeatureTests
{
    [Fact]
    public void BattleStartSortsPlayersPlacesEnemyAndBuildsTheCards()
    {
        // Yonkers Dare gets the first turn, so only his cards can be clicked at the start; the
        // enemy's own buttons are never clickable, and it must sit on exactly one grid cell.
        Assert.Equal("> Yonkers Dare's turn.\n", NewBattle());
        Assert.Single(Battle.grid, g => g.resident == Enemy.gameObject);
        Assert.Equal("24/24", Text(Yonkers.healthSlider));
        Assert.Equal("6/6", Text(Pip.bpSlider));
        Assert.True(CanClick(CardButton(Yonkers, "Attack")));
        Assert.False(CanClick(CardButton(Pip, "Attack")));
        Assert.Equal("Pip", CardButton(Pip, "PlayerSelect").GetComponentInChildren<TMP_Text>().text);
        Assert.Equal(new[] { "Potion", "Bomb" }, Battle.playerItemActions.Select(i => i.actionName));
        Assert.All(Enemy.GetComponentsInChildren<Button>(), b => Assert.False(b.interactable));
    }

    [Fact]
    public void MovesAreChosenPerPlayerWithSeveralTargetsForMultiTargetActions()
    {
        NewBattle();
        Assert.Equal("> Select the target.\n", Run("click Shoot"));
        // Shoot keeps asking for targets: these two limb clicks print nothing, and the third
        // target closes Yonkers's choice and hands the turn to Pip.
        Assert.Equal("", Run("click Head", "click Left arm"));
        Assert.Equal("> Pip's turn.\n", Run("click Core"));
        // Before any scan EnemyActions is locked, and the console reports the refused click
        // instead of failing.
        Assert.Equal("This button can't be clicked: EnemyActions\n", Run("click EnemyActions"));
        // Pip's choice is the last one, so the round plays out in this same call and Yonkers's
        // shot at the head appears in its text.
        var round = Run("click Defend", "click Yonkers Dare");
        Assert.StartsWith("> Select the target.\n>", round);
        Assert.Contains("Scrapbot's head", round);
    }

    [Fact]
    public void RoundRunsFastestFirstThenStartsANewRoundWithOneTurnStatsReset()
    {
        NewBattle();
        var lines = Run("click Defend", "click Yonkers Dare", "click Attack", "click Head") + FinishRound();
        // The offset of 20 starts the later search inside Yonkers's own line, past the names at
        // its head, so finding Scrapbot before Pip's line shows the enemy acted between the two
        // players.
        int yonkers = lines.IndexOf("Yonkers Dare defended himself"), pip = lines.IndexOf("Pip attacked Scrapbot's head");
        Assert.True(yonkers >= 0 && pip > yonkers, lines);
        Assert.Contains("Scrapbot", lines.Substring(yonkers + 20, pip - yonkers - 20));
        Assert.EndsWith("> Yonkers Dare's turn.\n", lines);
        Assert.Equal(0, Yonkers.defenseOneTurn);
    }

    [Fact]
    public void AttackHitsTheChosenLimbAndTheEnemy()
    {
        NewBattle(2);
        var line = Run("click Attack", "click Left arm", "click Attack", "click Head");
        // Pip's attack on the head is not yet in the output, while Yonkers's 7 damage has already
        // left the left arm at 3 and the enemy at 34.
        Assert.EndsWith("> Pip's turn.\n> Select the enemy to attack!\n> Yonkers Dare attacked Scrapbot's left arm for 7.\n", line);
        Assert.Equal(3, Get<LimbStat>("Left arm").CurrentHP);
        Assert.Equal(34, Enemy.CurrentHP);
    }

    [Fact]
    public void DefendGivesAnAllyExtraDefenseForTheTurn()
    {
        NewBattle();
        Assert.EndsWith("> Yonkers Dare defended Pip for 1 extra defense!\n", Run("click Defend", "click Pip", "click Defend", "click Pip"));
        Assert.Equal(1, Pip.defenseOneTurn);
    }

    [Fact]
    public void ShootFiresOneBulletPerTarget()
    {
        NewBattle();
        Battle.PlaceEnemy(Cell("middle-center"));
        var lines = Run("click Shoot", "click Head", "click Left arm", "click Right arm", "click Defend", "click Pip", "enter", "enter");
        // Three targets give three shot lines in the order they were clicked: 4 damage to the head
        // and 3 to each arm. Yonkers's BP ends at 7 of 10.
        Assert.Contains("> Yonkers Dare shot Scrapbot's head for 4 damage.\n> Yonkers Dare shot Scrapbot's left arm for 3 damage.\n> Yonkers Dare shot Scrapbot's right arm for 3 damage.\n", lines);
        Assert.Equal("7/10", Text(Yonkers.bpSlider));
    }

    [Fact]
    public void ScanFillsThePanelShowsLimbHealthAndUnlocksBoostAndEnemyActions()
    {
        NewBattle();
        Assert.EndsWith("> A junkyard robot that grabs whatever it can reach.\n", Run("click Scan", "click Core", "click Defend", "click Pip"));
        // The scan's effects show once the round has played: the panel is open and filled, two
        // limb entries and six attack texts are listed, the head's slider is shown and Boost's
        // sprite turns to the unlocked one.
        Assert.True(Get<ScanLog>("ScanPanel").isActiveAndEnabled);
        Assert.Equal("Scrapbot", In<TMP_Text>(Get<ScanLog>("ScanPanel"), "Name").text);
        Assert.Equal("8\n (2)", In<TMP_Text>(Get<ScanLog>("ScanPanel"), "Attack").text);
        Assert.Equal(new[] { "Scrapbot's head", "Arms" }, Get<Transform>("Limbs").GetComponentsInChildren<LimbLog>().Select(l => l.limbName.text));
        Assert.Equal(6, Get<Transform>("Attacks").GetComponentsInChildren<TMP_Text>().Length);
        Assert.True(Get<LimbStat>("Head").healthSlider.gameObject.activeSelf);
        Assert.Equal("boost-unlocked", CardButton(Yonkers, "Boost").image.sprite.name);
        FinishRound();
        // The panel closes when the next round begins, and EnemyActions becomes clickable for
        // Yonkers, whose turn it is, but not for Pip.
        Assert.False(Get<ScanLog>("ScanPanel").isActiveAndEnabled);
        Assert.True(CanClick(CardButton(Yonkers, "EnemyActions")));
        Assert.False(CanClick(CardButton(Pip, "EnemyActions")));
        Run("click Scan", "click Core", "click Defend", "click Pip", "frames 1");
        // A second scan leaves seven children under Attacks but still six texts, so scanning again
        // must not add a readable attack line.
        Assert.Equal(7, Get<Transform>("Attacks").childCount);
        Assert.Equal(6, Get<Transform>("Attacks").GetComponentsInChildren<TMP_Text>().Length);
    }

    [Fact]
    public void BoostedAttackSplitsTheDamageAcrossTheLivingLimbs()
    {
        NewBattle();
        Run("click Scan", "click Core", "click Defend", "click Pip");
        FinishRound();
        // Boost prompts for the enemy and passes the turn at once; when the round plays, its 6
        // damage is spread over the three limbs, which end at 6, 9 and 9.
        Assert.Equal("> Select the enemy to attack!\n> Pip's turn.\n", Run("click Boost", "click Core"));
        Assert.EndsWith("> Yonkers Dare attacked Scrapbot for 6 across the Scrapbot's head, Scrapbot's left arm, and Scrapbot's right arm!\n", Run("click Defend", "click Pip"));
        Assert.Equal(new[] { 6, 9, 9 }, new[] { "Head", "Left arm", "Right arm" }.Select(n => Get<LimbStat>(n).CurrentHP));
    }

    [Fact]
    public void EnemyActionsMenuOffersUpToFourOfTheEnemysMoves()
    {
        NewBattle();
        Run("click Scan", "click Core", "click Defend", "click Pip");
        FinishRound();
        Run("click EnemyActions");
        var moves = In<Transform>(Yonkers.playerCard.transform, "EnemyMoves").GetComponentsInChildren<Button>().Select(b => b.image.sprite.name);
        // Four of the enemy's moves are offered in this order, and slam aimed at the core deals
        // 16.
        Assert.Equal(new[] { "slam", "flame", "snatch", "shuffle" }, moves);
        Assert.EndsWith("> Yonkers Dare attacked Scrapbot for 16.\n", Run("click slam", "click Core", "click Defend", "click Pip"));
    }

    [Fact]
    public void ChangeStatRaisesAnAllysStatAndLowersTheEnemys()
    {
        NewBattle(6);
        // Raise on Pip and Lower on the core are this round's two choices; afterwards Pip's
        // encounter attack is 2 and the enemy's speed is 5.
        Run("click Stats", "click Raise", "click Pip", "click Stats", "click Lower", "click Core");
        var lines = FinishRound();
        Assert.Equal(2, Pip.attackForEncounter);
        Assert.Contains("Pip reduced Scrapbot's speed by 1!", lines);
        Assert.Equal(5, Enemy.Speed);
        var lower = CardButton(Pip, "Lower").GetComponent<ChangeStat>();
        float luck = Enemy.Luck;
        // Lower picks its stat at random: across seeds 0 to 7 it must give four different lines,
        // and luck must fall by 0.1 for every line that names luck.
        var rolls = Enumerable.Range(0, 8).Select(seed =>
        {
            Random.InitState(seed);
            lower.targets = new List<CharacterStats> { Enemy };
            return lower.PerformAction();
        }).ToList();
        Assert.Equal(4, rolls.Distinct().Count());
        Assert.Equal(luck - 0.1f * rolls.Count(line => line.Contains("luck")), Enemy.Luck, 3);
    }

    [Fact]
    public void HealReportsOnlyWhatWasHealed()
    {
        NewBattle();
        Pip.CurrentHP = 12;
        // Pip has 12 of 18 health, so 6 is all that can be healed; the report says 6 and the
        // slider ends full.
        Assert.EndsWith("> Yonkers Dare healed Pip for 6.\n", Run("click Heal", "click Pip", "click Defend", "click Pip"));
        Assert.Equal("18/18", Text(Pip.healthSlider));
    }

    [Fact]
    public void MoveOnGridMovesTheEnemyToAnotherCell()
    {
        NewBattle();
        var before = Enemy.gridPlacement;
        Assert.EndsWith("> Yonkers Dare moved the enemy!\n", Run("click Move", "click Core", "click Defend", "click Pip"));
        // The enemy and its cell refer to each other, so a move must update both and clear the old
        // cell's resident.
        Assert.NotEqual(before, Enemy.gridPlacement);
        Assert.Equal(Enemy.gameObject, Enemy.gridPlacement.resident);
        Assert.Null(before.resident);
    }

    [Fact]
    public void TrapSpringsWhenTheEnemyStepsOnItAndIsRemovedNextRound()
    {
        NewBattle();
        var cell = FreeCell;
        // The trap becomes the chosen cell's resident; PlaceEnemy then moves the enemy onto it, so
        // the next round sets it off and leaves no Trap under the root.
        Assert.EndsWith("> Yonkers Dare layed an egg right in its path!\n", Run("click Trap", "click " + cell.name, "click Defend", "click Pip"));
        Assert.NotNull(cell.resident.GetComponent<Trap>());
        Battle.PlaceEnemy(cell);
        Assert.Contains("Scrapbot set off a trap for", FinishRound());
        Assert.Empty(Program.Root.GetComponentsInChildren<Trap>());
    }

    [Fact]
    public void ItemsAreGreyedOncePickedAndUsedUp()
    {
        NewBattle();
        Assert.Equal("> Select the target.\n", Run("click Backpack", "click potion"));
        Run("click Yonkers Dare");
        // A picked item is greyed out at once, before the round uses it.
        Assert.Equal("This button can't be clicked: potion\n", Run("click Backpack", "click potion"));
        var lines = Run("click bomb", "click Head") + FinishRound();
        Assert.Contains("Pip used the Bomb!\n  Pip attacked Scrapbot's head for 14.", lines);
        Assert.Contains("used the Potion!", lines);
        Assert.Empty(Battle.playerItemActions);
        // Used items leave the list and their buttons go too, so the click reports a missing
        // button rather than a locked one.
        Assert.Equal("There is no button potion\n", Run("click Backpack", "click potion"));
    }

    [Fact]
    public void EnemyTurnDrawsFromItsPoolUsingItemsOnce()
    {
        NewBattle();
        var pool = Enemy.GetComponent<RandomAction>();
        // Forty draws check that every action belongs to the enemy, and that its last target is
        // the enemy for ALLY actions and the given player otherwise.
        for (int i = 0; i < 40; i++)
        {
            var action = Enemy.GetRandomAction(Pip);
            Assert.Equal(Enemy, action.Attacker);
            Assert.Equal(action.targetType == TargetType.ALLY ? (CharacterStats)Enemy : Pip, action.targets.Last());
        }
        Assert.DoesNotContain(pool.actionPool, a => a is ItemAction);
        // An empty pool falls back to a Nothing action with a fixed line.
        pool.actionPool = new Action[0];
        var nothing = Enemy.GetRandomAction(Pip);
        Assert.IsType<Nothing>(nothing);
        Assert.Equal("Scrapbot whirs and rattles.", nothing.PerformAction());
    }

    [Fact]
    public void SnatchTakesAndUsesAPlayersItem()
    {
        NewBattle();
        Program.Run("frames 1");
        var snatch = Enemy.actionPoolGameobject.GetComponent<Snatch>();
        snatch.playerItems = Battle.playerItemActions;
        snatch.SetAttacker(Enemy);
        snatch.targets.Add(Pip);
        Assert.StartsWith("Scrapbot used the ", snatch.PerformAction());
        // Removing what the snatch took leaves one of the two items; once the list is emptied, the
        // snatch reports there is nothing to take.
        Battle.RemoveFromPlayerItemActions(snatch);
        Assert.Single(Battle.playerItemActions);
        Battle.playerItemActions.Clear();
        snatch.targets = new List<CharacterStats> { Pip };
        Assert.Equal("Pip doesn't have any items to snatch!", snatch.PerformAction());
    }

    [Fact]
    public void RandomButtonPicksAnActionAndATarget()
    {
        NewBattle();
        Assert.Equal("> Pip's turn.\n", Run("click Random"));
        Assert.Contains("> Yonkers Dare used the Random!\n", Run("click Defend", "click Pip"));
    }

    [Fact]
    public void LimbsHighlightOnHoverAndFadeTheirSlidersAfterAScan()
    {
        NewBattle();
        Run("click Scan", "hover Head");
        // Hovering the head while Scan chooses its target also swaps the left arm's image to its
        // highlighted sprite; leaving brings back the plain one.
        Assert.Equal("left-arm-highlighted", Get<Image>("Left arm").sprite.name);
        Run("leave Head", "click Core", "click Defend", "click Pip");
        Assert.Equal("left-arm", Get<Image>("Left arm").sprite.name);
        var fill = Get<LimbStat>("Head").healthSlider.GetComponentInChildren<Image>();
        Run("hover Head");
        // After the scan, the head slider's fill is opaque only while hovered and fades once the
        // pointer leaves.
        Assert.Equal(1f, fill.color.a);
        Run("leave Head");
        Assert.True(fill.color.a < 1);
    }

    [Fact]
    public void ConditionsShowTheirIconsOnThePlayerCard()
    {
        NewBattle();
        Run("click Defend", "click Pip", "click Heal", "click Pip");
        FinishRound();
        var icons = Pip.playerCard.GetComponentsInChildren<Transform>().Where(t => t.name == "ConditionIcon(Clone)");
        // After this round Pip holds ZAPPY then VAMPIRE, and his card shows one ConditionIcon
        // clone per condition in the same order, each named by the image on its first child.
        Assert.Equal(new[] { "zappy", "vampire" }, icons.Select(i => i.GetChild(0).GetComponent<Image>().sprite.name));
        Assert.Equal(new[] { ConditionStatus.ZAPPY, ConditionStatus.VAMPIRE }, Pip.ConditionStatuses);
    }

    [Fact]
    public void HoverShowsDescriptionsAndBringsTheMugshotToTheFront()
    {
        NewBattle();
        Assert.Equal("> Hit a limb with 8 attack.\n", Run("hover Attack"));
        // Hovering a player prints its line and switches the mugshot's canvas to its own sorting;
        // leaving switches it back.
        Assert.Equal("> Choose Pip.\n", Run("hover Pip"));
        var mugshot = Pip.playerCard.GetComponentInChildren<Canvas>();
        Assert.True(mugshot.overrideSorting);
        Run("leave Pip");
        Assert.False(mugshot.overrideSorting);
    }

    [Fact]
    public void DialogueTypesOneCharacterAFrameAndEnterSpeedsItUp()
    {
        NewBattle();
        var text = Get<TMP_Text>("Dialogue");
        Hud.PrintDialogue("Hello");
        // Printing starts with one visible character and each frame adds one, so after one frame 2
        // of the 5 letters in Hello show.
        Assert.Equal(1, text.maxVisibleCharacters);
        Engine.RunFrame();
        Assert.Equal(2, text.maxVisibleCharacters);
        Engine.PressKey("enter");
        Assert.True(Hud.speedText);
        Hud.UpdateDialogueQueue(new[] { "One.", "Two." });
        // Ten frames are enough to finish Hello, which is then printed whole, and the two queued
        // lines come out one per enter until the queue is empty.
        Assert.Equal("> Hello\n", Run("frames 10"));
        Assert.Equal(5, text.maxVisibleCharacters);
        Assert.Equal("> One.\n", Run("enter"));
        Assert.Equal("> Two.\n", Run("enter"));
        Assert.Empty(Hud.dialogueQueue);
    }

    [Fact]
    public void BeatingTheEnemyOpensTheGameOverPanelOnTheNextEnter()
    {
        NewBattle();
        Enemy.CurrentHP = 5;
        // The enemy at 5 health falls to the 6-damage core hit, but the game-over panel waits for
        // the next enter.
        Assert.EndsWith("> Yonkers Dare attacked Scrapbot's core for 6.\n", Run("click Attack", "click Core", "click Attack", "click Core"));
        Assert.False(Battle.gameOver.activeSelf);
        Run("enter");
        Assert.True(Battle.gameOver.activeSelf);
        Run("click Feedback");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LosingEveryPlayerOpensTheGameOverPanel()
    {
        NewBattle();
        Yonkers.CurrentHP = 1;
        Pip.CurrentHP = 1;
        // Both players start at 1 health and only the living choose moves; the cap of 100 rounds
        // stops the loop if nobody falls.
        for (int round = 0; round < 100 && !Battle.gameOver.activeSelf; round++)
        {
            foreach (var player in new[] { Yonkers, Pip }.Where(p => !p.IsDead))
                Run("click Defend", "click " + player.characterName);
            FinishRound();
        }
        Assert.True(Battle.gameOver.activeSelf);
        Assert.True(Yonkers.IsDead && Pip.IsDead);
        Run("click Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OverworldPlayerMovesUnderTheMovementKeys()
    {
        Program.Start("overworld");
        var player = Get<Transform>("Player");
        Run("axis 1 0", "frames 11", "axis 0 -1", "frames 10");
        // The expected 1.1 and -0.9 after 11 frames right and 10 down pin both the per-frame speed
        // and the frame on which a new axis value first takes effect.
        Assert.Equal(1.1f, player.position.x, 3);
        Assert.Equal(-0.9f, player.position.y, 3);
    }
}
