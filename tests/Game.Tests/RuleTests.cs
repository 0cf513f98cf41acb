/*
 * Every test starts a fresh battle with seed 1 through NewBattle. It then either calls the scene's
 * components directly or drives the console through Run and FinishRound. Each test asserts on the
 * returned log text, HP values, slider labels and button state. The scene root and the random
 * state are shared from one test to the next, so each test resets them before it does anything
 * else.
 */
using System.Collections.Generic;
using System.Linq;
using Combat;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The rules the features rest on, played on the example's scene.</summary>
public class RuleTests
{
    /// <summary>
    /// With the flag set, 5 damage is expected to become 4, and without it the damage stays 5. A
    /// 1-damage hit with the flag set still comes out as 1. Then 30 damage drops Pip's slider label
    /// to 0/18 and leaves him dead with the DEAD condition.
    /// </summary>
    [Fact]
    public void DamageTakesDefenseOffButNeverFallsBelowOneAndKillsAtZero()
    {
        NewBattle();
        Assert.Equal(4, Pip.GetDamage(5, true));
        Assert.Equal(5, Pip.GetDamage(5, false));
        Assert.Equal(1, Pip.GetDamage(1, true));
        Pip.TakeDamage(30, false);
        Assert.Equal("0/18", Text(Pip.healthSlider));
        Assert.True(Pip.IsDead);
        Assert.Equal(ConditionStatus.DEAD, Pip.ConditionStatus);
    }

    /// <summary>
    /// Heal returns the amount it actually restored. At full HP it returns 0. From 15 of 18, a heal
    /// of 8 returns 3 and leaves HP at 18.
    /// </summary>
    [Fact]
    public void HealingStopsAtMaxHP()
    {
        NewBattle();
        Assert.Equal(0, Pip.Heal(8));
        Pip.CurrentHP = 15;
        Assert.Equal(3, Pip.Heal(8));
        Assert.Equal(18, Pip.CurrentHP);
    }

    /// <summary>
    /// The same attack is expected to do 6 at the starting level and 18 with the critical text at
    /// Level 11. The targets list is filled again before the second PerformAction.
    /// </summary>
    [Fact]
    public void LevelAndLuckTurnPlayerHitsCriticalAndMakeTheEnemyMiss()
    {
        NewBattle();
        var attack = CardButton(Yonkers, "Attack").GetComponent<Attack>();
        attack.targets.Add(Enemy);
        Assert.Equal("Yonkers Dare attacked Scrapbot for 6.", attack.PerformAction());
        Yonkers.Level = 11;
        attack.targets.Add(Enemy);
        Assert.Equal("Sick, critical hit! Yonkers Dare attacked Scrapbot for 18.", attack.PerformAction());
        // Under seed 1, the enemy's attack with Scrapbot as attacker must miss, so Yonkers keeps
        // 24 HP.
        var slam = Enemy.actionPoolGameobject.GetComponent<Attack>();
        slam.SetAttacker(Enemy);
        slam.targets.Add(Yonkers);
        Assert.Equal("Hot dog, Scrapbot missed the attack!", slam.PerformAction());
        Assert.Equal(24, Yonkers.CurrentHP);
    }

    [Fact]
    public void ActionsCostingMoreBpThanLeftAreGreyedOut()
    {
        NewBattle();
        // Pip is set to 2 BP and EndTurnStats is called, and then one action is chosen. After
        // that, Heal and Shoot report they can't be clicked, while Scan still asks for a target.
        Pip.CurrentBP = 2;
        Pip.EndTurnStats();
        Run("click Attack", "click Head");
        Assert.Equal("This button can't be clicked: Heal\n", Run("click Heal"));
        Assert.Equal("This button can't be clicked: Shoot\n", Run("click Shoot"));
        Assert.Equal("> Select the target to analyze.\n", Run("click Scan"));
    }

    [Fact]
    public void AttackersThatFellBeforeTheirTurnDoNotAct()
    {
        NewBattle();
        // Two attacks on the head are queued, and then Pip is killed before the round resolves.
        // The finished round's log must not contain an attack by Pip.
        Run("click Attack", "click Head", "click Attack", "click Head");
        Pip.TakeDamage(30, false);
        Assert.DoesNotContain("Pip attacked", FinishRound());
    }

    [Fact]
    public void PairedLimbsLowerTheStatOnceBothAreBrokenAndACriticalLimbHurtsTheEnemy()
    {
        NewBattle();
        Program.Run("frames 1");
        // Breaking only the left arm leaves Attack at 10.
        Get<LimbStat>("Left arm").TakeDamage(11, true);
        Assert.Equal(10, Enemy.Attack);
        // Breaking the right arm as well drops Attack to 8, disables that limb's button and swaps
        // in the broken sprite.
        Get<LimbStat>("Right arm").TakeDamage(11, true);
        Assert.Equal(8, Enemy.Attack);
        Assert.False(Get<Button>("Right arm").interactable);
        Assert.Equal("right-arm-broken", Get<Image>("Right arm").sprite.name);
        int hp = Enemy.CurrentHP;
        Get<LimbStat>("Head").TakeDamage(8, true);
        // Eight damage to the head is expected to take 11 off the enemy's HP, written as 6 plus 5.
        Assert.Equal(hp - 6 - 5, Enemy.CurrentHP);
    }

    [Fact]
    public void BoostedSplitGivesTheRemainderToTheFirstLimbs()
    {
        NewBattle();
        Program.Run("frames 1");
        Enemy.logged = true;
        Enemy.baseDefense = 1;
        var boosted = CardButton(Yonkers, "Boost").GetComponent<BoostedAttack>();
        boosted.targets.Add(Enemy);
        // With logged set and baseDefense at 1, the boosted attack reports 7 across three limbs.
        // The limbs are expected to end at 5, 9 and 9 HP.
        Assert.Equal("Yonkers Dare attacked Scrapbot for 7 across the Scrapbot's head, Scrapbot's left arm, and Scrapbot's right arm!", boosted.PerformAction());
        Assert.Equal(new[] { 5, 9, 9 }, new[] { "Head", "Left arm", "Right arm" }.Select(n => Get<LimbStat>(n).CurrentHP));
    }

    [Fact]
    public void ShotsMissOnlyAwayFromTheOptimalRowAndAMissStillDoesOne()
    {
        NewBattle();
        var shoot = CardButton(Yonkers, "Shoot").GetComponent<Shoot>();
        var lines = new List<string>();
        foreach (var row in new[] { "middle-left", "top-left" })
        {
            Battle.PlaceEnemy(Cell(row));
            // Twenty shots are fired from each row, and the targets list is replaced before every
            // shot.
            for (int i = 0; i < 20; i++)
            {
                shoot.targets = new List<CharacterStats> { Enemy };
                lines.Add(row + ": " + shoot.PerformAction());
            }
        }
        // At middle-left no shot may be a near miss. At top-left both a 1-damage near miss and a
        // full 2-damage hit must appear among the twenty lines.
        Assert.DoesNotContain(lines, l => l.StartsWith("middle-left: A near miss!"));
        Assert.Contains("top-left: A near miss! Yonkers Dare shot Scrapbot for only 1 damage. Darn!", lines);
        Assert.Contains("top-left: Yonkers Dare shot Scrapbot for 2 damage.", lines);
    }

    [Fact]
    public void PlayersSnatchTheEnemysItemUntilNoneIsLeft()
    {
        NewBattle();
        Program.Run("frames 1");
        var snatch = Enemy.actionPoolGameobject.GetComponent<Snatch>();
        snatch.SetAttacker(Yonkers);
        snatch.targets.Add(Enemy);
        // The first snatch takes the enemy's Battery and applies it to Yonkers. After a frame, a
        // second snatch finds nothing left to take.
        Assert.Equal("Yonkers Dare used the Battery!\nYonkers Dare healed himself for 0.", snatch.PerformAction());
        Program.Run("frames 1");
        snatch.targets = new List<CharacterStats> { Enemy };
        Assert.Equal("Scrapbot doesn't have any items to snatch!", snatch.PerformAction());
    }

    [Fact]
    public void BurningHurtsEachRoundAndItsIconToggles()
    {
        NewBattle();
        Pip.ApplyConditionToCharacter(AfflictCondition.GetCondition(ConditionStatus.BURNING));
        var icon = In<Transform>(Pip.playerCard.transform, "ConditionIcon(Clone)");
        // Applying BURNING adds an icon built from the bad and burning sprites.
        Assert.Equal(new[] { "bad", "burning" }, icon.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        // A second Burning, followed by a frame, removes the icon again.
        Pip.ApplyConditionToCharacter(new Burning());
        Program.Run("frames 1");
        Assert.DoesNotContain(Pip.playerCard.GetComponentsInChildren<Transform>(), t => t.name == "ConditionIcon(Clone)");
        // AddConditionAction queues the burn for Pip. Over the round, two 1-damage burn lines
        // appear together, and the log then ends on Yonkers Dare's turn.
        Battle.AddConditionAction(Pip);
        var lines = Run("click Attack", "click Head", "click Attack", "click Head") + FinishRound();
        Assert.Contains("> Pip is on fire and took 1 burning damage!\n  Pip is on fire and took 1 burning damage!", lines);
        Assert.EndsWith("> Yonkers Dare's turn.\n", lines);
    }

    [Fact]
    public void ATrapLaidUnderTheEnemySpringsAtOnce()
    {
        NewBattle();
        var placeTrap = CardButton(Yonkers, "Trap").GetComponent<PlaceTrap>();
        // The trap is laid on the enemy's own cell, so PerformAction springs it at once for 16.
        // Exactly one entry is left in activatedTraps.
        placeTrap.trapPlacement = Enemy.gridPlacement;
        placeTrap.activatedTraps = Battle.activatedTraps;
        Assert.Equal("Scrapbot set off a trap for 16!", placeTrap.PerformAction());
        Assert.Single(Battle.activatedTraps);
    }

    [Fact]
    public void AFallenPlayerCountsOnceSoTheBattleGoesOnWhileOneLives()
    {
        NewBattle();
        var slam = Enemy.actionPoolGameobject.GetComponent<Attack>();
        Pip.TakeDamage(30, false);
        Assert.False(CardButton(Pip, "PlayerSelect").interactable);
        slam.targets = new List<CharacterStats> { Pip };
        // CheckForDeadCharacters runs twice for the same fallen target. The battle must still go
        // on after the next Enter.
        Battle.CheckForDeadCharacters(slam);
        Battle.CheckForDeadCharacters(slam);
        var enemyActions = Enemy.GetComponentsInChildren<Action>(true);
        foreach (var action in enemyActions)
            action.targets.Clear();
        // Across 30 queued enemy actions, Pip must never appear as a target.
        for (int i = 0; i < 30; i++)
            Battle.AddEnemyAction();
        Assert.DoesNotContain(Pip, enemyActions.SelectMany(a => a.targets));
        Run("enter");
        Assert.False(Battle.gameOver.activeSelf);
        Yonkers.TakeDamage(30, false);
        slam.targets = new List<CharacterStats> { Yonkers };
        // Once Yonkers has fallen too and the check has run, the next Enter shows the game-over
        // screen.
        Battle.CheckForDeadCharacters(slam);
        Run("enter");
        Assert.True(Battle.gameOver.activeSelf);
    }

    [Fact]
    public void GridCellsToggleViewsAndForcedOffButtons()
    {
        NewBattle();
        var cell = FreeCell;
        // With the grid on, a free cell is clickable. The enemy's cell is not clickable and has
        // 200 as the green channel of its normal color.
        Battle.ToggleGrid(true);
        Assert.True(cell.GetComponent<Button>().interactable);
        Assert.False(Enemy.gridPlacement.GetComponent<Button>().interactable);
        Assert.Equal(200, ((Color32)Enemy.gridPlacement.GetComponent<Button>().colors.normalColor).g);
        cell.ToggleGridButton(false);
        Assert.Equal(Color.black, cell.GetComponent<Button>().colors.normalColor);
        // Forty randomizations under seed 1 must reach three distinct vertical placements.
        var rows = Enumerable.Range(0, 40).Select(i => { cell.RandomizeGrid(); return cell.verticalPlacement; });
        Assert.Equal(3, rows.Distinct().Count());

        var stats = CardButton(Yonkers, "Stats").GetComponent<ToggleView>();
        // Each ToggleGameObject call flips hideMe between shown and hidden.
        stats.ToggleGameObject();
        Assert.True(stats.hideMe.activeSelf);
        stats.ToggleGameObject();
        Assert.False(stats.hideMe.activeSelf);

        var attack = CardButton(Yonkers, "Attack").GetComponent<ButtonInteractable>();
        // While ForceDisable is on, SetInteractible(true) leaves the button off. Once ForceDisable
        // is released, the same call turns the button on.
        attack.ForceDisable(true);
        attack.SetInteractible(true);
        Assert.False(attack.IsInteractible());
        attack.ForceDisable(false);
        attack.SetInteractible(true);
        Assert.True(attack.IsInteractible());
    }
}
