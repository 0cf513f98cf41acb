/*
 * Builds a menu of buttons that let a player reuse a logged enemy's attacks. SetUpRobotActions
 * clears earlier clones. If the enemy has been logged, it unlocks the menu button and clones a
 * hidden template button for each eligible enemy action, copying that action's stats with the
 * enemy's Attack as damage and the player as attacker.
 */
using System.Collections.Generic;
using Combat;
using UnityEngine;
using UnityEngine.UI;

public class ScanEnemyActions : MonoBehaviour
{
	[HideInInspector] public List<CharacterStats> targets = new List<CharacterStats>();
	private Button robotActions;
	[SerializeField] private Transform robotActionsMenu;
	[SerializeField] private Sprite robotActionsEnabled;
	[HideInInspector] public CharacterStats attacker;
	
	
	private HUDManager hudManager;
	public HUDManager HudManager { private get => hudManager; set => hudManager = value; }

	public EnemyStats EnemyStat
	{
		get
		{
			// These are exact type checks: targets[0] is the first target ever added, and a
			// subclass of EnemyStats would not match.
			if(targets[0].GetType() == typeof(EnemyStats))
			{
				return targets[0] as EnemyStats;
			}

			if (attacker.GetType() == typeof(EnemyStats))
			{
				return attacker as EnemyStats;
			}
			return null;
		}
	}
	
	public void SetUpButtons()
	{
		hudManager.SetEnemyActionsButton(GetComponent<Button>(), attacker as PlayerStats);
	}

	private void Awake()
	{
		robotActions = GetComponent<Button>();
	}

	public List<Button> SetUpRobotActions(CharacterStats targetStat)
	{
		targets.Add(targetStat);
		List<Button> robotActionButtons = new List<Button>();
		var original = robotActionsMenu.GetChild(0).gameObject;
		int originalChildren = robotActionsMenu.childCount;
		if (originalChildren > 1)
		{
			// Child 0 is the template and is kept; every earlier clone is destroyed.
			for(int i = 1; i < originalChildren; i++)
			{
				Destroy(robotActionsMenu.GetChild(i).gameObject);
			}
		}
		// The template is activated while cloning so the clones start active, then hidden again at
		// the end.
		original.SetActive(true);
		if (EnemyStat.logged && robotActions != null)
		{
			robotActions.GetComponent<ButtonInteractable>().ForceDisable(false);
			robotActions.image.sprite = robotActionsEnabled;
			GetComponent<ButtonDescription>().actionDescription = $"Use an attack from the {EnemyStat.characterName}";
			var actions = EnemyStat.actionPoolGameobject.GetComponents<Action>();
			// At most four buttons are made, and item and Nothing actions are skipped without
			// counting: actions Item, Bite, Nothing, Zap give Bite and Zap.
			for (int counter = 0; robotActionButtons.Count < 4 && counter < actions.Length; counter++)
			{
				var enemyAction = actions[counter];
				if (enemyAction as ItemAction == null && enemyAction as Nothing == null)
				{
					var newEnemyAction = Instantiate(original, robotActionsMenu);

					var button = newEnemyAction.GetComponent<Button>();
					newEnemyAction.GetComponent<Image>().sprite = enemyAction.actionImage;
					newEnemyAction.AddComponent(enemyAction.GetType());
					newEnemyAction.GetComponent<Action>().SetActionStats(enemyAction);
					newEnemyAction.GetComponent<Action>().baseDamage = EnemyStat.Attack;
					newEnemyAction.GetComponent<Action>().SetAttacker(attacker);
					robotActionButtons.Add(button);
				}
				
				
			}
		}
		original.SetActive(false);
		return robotActionButtons;
	}
}
