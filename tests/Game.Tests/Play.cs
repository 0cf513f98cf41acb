using System.Linq;
using Combat;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in has one player loop, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scene and plays it with the console's own commands.</summary>
static class Play
{
    public static string NewBattle(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        return Program.Start("battle");
    }

    public static string Run(params string[] lines) => string.Concat(lines.Select(Program.Run));

    /// <summary>Presses Enter until the next round starts or the game is over.</summary>
    public static string FinishRound()
    {
        string lines = "";
        for (int i = 0; i < 12 && !lines.Contains("'s turn.") && !Battle.gameOver.activeSelf; i++)
            lines += Run("enter");
        return lines;
    }

    public static T Get<T>(string name) where T : Component =>
        Program.Root.GetComponentsInChildren<T>(true).First(c => c.name == name);

    public static T In<T>(Component parent, string name) where T : Component =>
        parent.GetComponentsInChildren<T>(true).First(c => c.name == name);

    public static PlayerStats Yonkers => Get<PlayerStats>("Yonkers Dare");
    public static PlayerStats Pip => Get<PlayerStats>("Pip");
    public static EnemyStats Enemy => Get<EnemyStats>("Scrapbot");
    public static BattleSystem Battle => Get<BattleSystem>("BattleSystem");
    public static HUDManager Hud => Get<HUDManager>("HUD");

    public static Button CardButton(PlayerStats player, string name) =>
        player.playerCard.GetComponentsInChildren<Button>(true).First(b => b.name == name);

    public static bool CanClick(Button button) => button.isActiveAndEnabled && button.interactable;

    public static string Text(Slider slider) => slider.GetComponentInChildren<TMP_Text>(true).text;

    public static GridPlacement Cell(string name) => Get<GridPlacement>(name);

    /// <summary>A grid cell other than the enemy's.</summary>
    public static GridPlacement FreeCell => Battle.grid.First(g => g != Enemy.gridPlacement);
}
