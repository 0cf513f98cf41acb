using System.Linq;
using Combat;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in has one player loop, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scene and plays it with the console's own commands.</summary>
static class Play
{
    public static string Battle(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        return Program.Start("battle");
    }

    public static string Run(params string[] lines) => string.Concat(lines.Select(Program.Run));

    public static T Get<T>(string name) where T : Component =>
        Program.Root.GetComponentsInChildren<T>(true).First(c => c.name == name);

    public static PlayerStats Yonkers => Get<PlayerStats>("Yonkers Dare");
    public static PlayerStats Pip => Get<PlayerStats>("Pip");
    public static EnemyStats Enemy => Get<EnemyStats>("Scrapbot");
    public static BattleSystem System => Get<BattleSystem>("BattleSystem");
    public static LimbStat Limb(string name) => Get<LimbStat>(name);

    /// <summary>The player's card as the screen shows it, one line an object.</summary>
    public static string Card(PlayerStats player) =>
        Program.Show().Split('\n').SkipWhile(l => !l.Contains("PlayerSelect \"" + player.characterName + "\""))
            .TakeWhile(l => !l.Contains("EnemyActions")).Aggregate("", (a, l) => a + l + "\n");

    public static bool Clickable(string name) =>
        Program.Root.GetComponentsInChildren<Button>().Any(b => b.name == name && b.interactable && b.enabled);
}
