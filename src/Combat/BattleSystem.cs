/*
 * Runs a turn-based battle between a sorted party of players and one enemy standing on a grid.
 * Each living player in turn picks an action and its targets through the HUD, and every pick is
 * inserted into a shared action queue. Once the last player has chosen, the enemy adds one random
 * action and combat begins. Each confirm input then resolves one queue entry against one target
 * and tracks deaths. When the queue empties, pending on-turn conditions run before a new round
 * starts. The battle state decides what a confirm does, while the current player index and current
 * action carry the selection between UI callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Linq;
using System;

namespace Combat
{
    public class BattleSystem : MonoBehaviour
    {
        [SerializeField] PlayerStats[] players;
        /// <summary>
        /// Players still standing. RandomPlayer draws from this list, and CheckForDeadCharacters
        /// removes each player as they fall.
        /// </summary>
        List<PlayerStats> livingPlayers;
        /// <summary>
        /// Counts players removed from livingPlayers so far; reaching players.Length sets the state
        /// to LOST.
        /// </summary>
        int deadPlayers;
        [SerializeField] EnemyStats enemyStats;


        BattleState battleState;
        /// <summary>
        /// Index into the sorted players array of the player who is currently choosing.
        /// </summary>
        int currentPlayerIndex;

        [SerializeField] HUDManager hudManager;
        /// <summary>
        /// Holds the action being set up between SelectAction and the end of target selection; it
        /// is reset to null once queued.
        /// </summary>
        Action currentAction;
        InputAction confirm;
        public DialogueInputActions dialogueActions;

        public GameObject gameOver;

        /// <summary>
        /// Pending actions, kept in the order given by Action's own comparison and resolved front
        /// first, one entry per combat confirm.
        /// </summary>
        List<Action> actionQueue = new List<Action>();

        public List<GridPlacement> grid = new List<GridPlacement>();

        System.Random random = new System.Random();
        /// <summary>
        /// Trap objects triggered this round. PlaceTrap actions share this same list, and
        /// StartNewRound destroys every object in it.
        /// </summary>
        public List<GameObject> activatedTraps = new List<GameObject>();

        /// <summary>
        /// Player item actions in play. A Snatch receives this list, and the matching item is
        /// removed once it is used or snatched.
        /// </summary>
        public List<ItemAction> playerItemActions = new List<ItemAction>();

        /// <summary>
        /// A single action on this object whose targets are the characters that carry an on-turn
        /// condition.
        /// </summary>
        ConditionAction conditionAction;

        /// <summary>
        /// Needs at least one living player: with an empty list, Next returns 0 and the index
        /// throws.
        /// </summary>
        PlayerStats RandomPlayer => livingPlayers[random.Next(livingPlayers.Count)];

        /// <summary>
        /// Builds the input actions and hooks Confirm before SetUpBattle, so the first turn prompt
        /// appears on wake. OnEnable runs after this and relies on confirm being assigned here.
        /// </summary>
        void Awake()
        {
            conditionAction = GetComponent<ConditionAction>();
            livingPlayers = players.ToList();
            battleState = BattleState.START;

            dialogueActions = new DialogueInputActions();
            dialogueActions.Enable();
            confirm = dialogueActions.UI.Submit;
            confirm.performed += Confirm;

            SetUpBattle();
        } 

        void OnEnable()
        {
            confirm.Enable();
        }
        
        void OnDisable()
        {
            dialogueActions.Disable();
            confirm.Disable();
        }

        /// <summary>
        /// Every submit press goes to the HUD first. The battle only advances once
        /// hudManager.IsTalking() is false, so a press the HUD is still using for dialogue does not
        /// also resolve an action.
        /// </summary>
        void Confirm(InputAction.CallbackContext context)
        {
            hudManager.Confirm();
            
            if(!hudManager.IsTalking())
            {
                switch(battleState)
                {
                    case BattleState.COMBAT:
                        CombatTurn();
                        break;
                    case BattleState.WON:
                        Win();
                        break;
                    case BattleState.LOST:
                        Lose();
                        break;
                    // Other states, such as SELECTMOVE, are driven by button callbacks rather than
                    // the submit input.
                    default:
                        print(battleState.ToString() + " has not been set to respond to clicks.");
                        break;
                }
            }  
        }
        
 
        void SetUpBattle()
        {
            // CharacterStats.CompareTo orders by speed, descending, so players[0] is the fastest
            // and chooses first; for example, speeds 5 and 8 sort as 8, 5.
            Array.Sort(players);
            // The enemy is put on a random cell before its limb buttons and the player cards are
            // built.
            PlaceEnemy();
            hudManager.AddEnemyLimbs(enemyStats);
            foreach(PlayerStats player in players)
            {
                hudManager.AddPlayerCard(player);
            }
            battleState = BattleState.SELECTMOVE;
            PlayerTurn(0);
        }

        /// <summary>
        /// A dead player is skipped by moving straight to the next one, which can chain through
        /// several dead players or on into StartCombat.
        /// </summary>
        void PlayerTurn(int playerIndex)
        {
            PlayerStats player = players[playerIndex];
            if(player.IsDead)
            {
                SelectNextCharacterAction();
                return;
            }
            hudManager.PrintDialogue(player.name + "'s turn.");
            hudManager.EnableOrDisablePlayercard(player, true);
        }

        /// <summary>
        /// The button may carry several Action components, and the last enabled one becomes
        /// currentAction. An action with targets left to pick enables the matching target buttons
        /// and waits for SelectTarget; one with none is queued at once, and the turn passes on.
        /// </summary>
        public void SelectAction(GameObject button)
        {
            foreach(var buttonActions in button.GetComponents<Action>())
            {
                if(buttonActions.enabled)
                    currentAction = buttonActions;
            }
            if(currentAction.currentTargetCount > 0)
            {
                hudManager.PrintDialogue(currentAction.selectionDialogue);
                switch(currentAction.targetType)
                {
                    case TargetType.LIMB:
                        enemyStats.ToggleLimbs(true);
                        break;
                    case TargetType.GRID:
                        ToggleGrid(true);
                        break;
                    case TargetType.ALLY:
                        hudManager.TogglePlayerSelect(true);
                        break;
                    // CORE and any other target type enable the living limbs with targetingCore
                    // set, so hovering one limb highlights the whole enemy.
                    default:
                        enemyStats.ToggleCore(true, true);
                        break;
                }
            }
            else
            {
                AddActionBySpeed(currentAction);
                AddCurrentActionToQueue();   
            }
        }

        /// <summary>
        /// UnityEngine.Random.value lies in [0, 1], so a chance of 0.3 returns a random living
        /// player about 30% of the time and the enemy otherwise; a chance of 0 always returns the
        /// enemy.
        /// </summary>
        public CharacterStats GetRandomCharacter(float chanceForAlly)
        {
            if(UnityEngine.Random.value < chanceForAlly)
                return RandomPlayer;
            return enemyStats;
        }

        /// <summary>
        /// Called once per picked target, and each call inserts currentAction into the queue again.
        /// An action with three targets therefore gets three entries of the same object, and each
        /// resolution hits and removes targets[0].
        /// </summary>
        public void SelectTarget(GameObject button)
        {
            // A used item's button is disabled and greyed, so the item cannot be chosen again.
            if(currentAction is ItemAction)
            {
                var currentButton = currentAction.GetComponent<Button>();
                currentButton.enabled = false;
                var colors = currentButton.colors;
                colors.normalColor = new Color32(100,100,100,255);
                currentButton.colors = colors;
            }
            if(currentAction.targetType == TargetType.GRID)
            {
                // Grid targets are cells, not characters, so the trap action receives the cell and
                // the shared activatedTraps list instead of a target entry.
                var placeTrap = (PlaceTrap)currentAction;
                placeTrap.activatedTraps = activatedTraps;
                placeTrap.trapPlacement = button.GetComponent<GridPlacement>();
                ToggleGrid(false);
            }
            else
            {
                CharacterStats selectedCharacter;
                if(currentAction.targetType == TargetType.ALLY)
                    selectedCharacter = button.GetComponent<PlayerSelectButton>().playerStats;
                else
                {
                    selectedCharacter = button.GetComponent<CharacterStats>();
                    // A CORE action is aimed through a limb button but hits the enemy that owns
                    // that limb.
                    if (currentAction.targetType == TargetType.CORE)
                        selectedCharacter = ((LimbStat)selectedCharacter).parentStat;
                }
                currentAction.targets.Add(selectedCharacter);
            }
            AddActionBySpeed(currentAction);
            // While more targets remain to be picked, the limbs are re-enabled and the count drops
            // by one. On the last pick, AddCurrentActionToQueue restores currentTargetCount to
            // maxTargetCount.
            if(currentAction.currentTargetCount > 1)
            {
                enemyStats.ToggleLimbs(true);
                currentAction.currentTargetCount--;
            }
            else
            {
                enemyStats.ToggleLimbs(false);
                AddCurrentActionToQueue();
            }
        }

        /// <summary>
        /// Occupied cells are left untouched, so only empty cells are switched on or off as trap
        /// targets.
        /// </summary>
        public void ToggleGrid(bool enable)
        {
            foreach(GridPlacement g in grid)
            {
                if(g.resident == null)
                    g.ToggleGridButton(enable);
            }
        }

        /// <summary>
        /// A null action is ignored. BinarySearch returns either a matching index or the bitwise
        /// complement of the insertion point (e.g. ~2 = -3 turns back into 2), so the list stays
        /// sorted.
        /// </summary>
        public void AddActionBySpeed(Action newAction)
        {
            if(newAction == null) 
                return;

            int insertIndex = actionQueue.BinarySearch(newAction);
            if (insertIndex < 0) 
                insertIndex = ~insertIndex;

            actionQueue.Insert(insertIndex, newAction);
        }

        /// <summary>
        /// The target count is restored before currentAction is cleared, so the same action starts
        /// with its full count the next time it is chosen.
        /// </summary>
        public void AddCurrentActionToQueue()
        {
            currentAction.currentTargetCount = currentAction.maxTargetCount;
            SelectNextCharacterAction();
            currentAction = null;
        }
        
        /// <summary>
        /// Hides the current player's card and advances. After the last index, the enemy adds its
        /// action and combat starts.
        /// </summary>
        public void SelectNextCharacterAction()
        {
            hudManager.EnableOrDisablePlayercard(players[currentPlayerIndex], false);
            currentPlayerIndex++;
            if(currentPlayerIndex < players.Length)
            {
                PlayerTurn(currentPlayerIndex);
                return;
            }
            StartCombat();
        }

        /// <summary>
        /// The enemy's action is added after all the players' actions, and the first queued entry
        /// resolves immediately, without waiting for a confirm.
        /// </summary>
        public void StartCombat()
        {
            AddEnemyAction();
            battleState = BattleState.COMBAT;
            CombatTurn();
        }
        /// <summary>
        /// The enemy aims at a random living player. A Snatch is given the shared item list so it
        /// can act on the players' item actions.
        /// </summary>
        public void AddEnemyAction()
        {
            Action newAction = enemyStats.GetRandomAction(RandomPlayer);
            if(newAction as Snatch != null)
            {
                ((Snatch)newAction).playerItems = playerItemActions;
            }
            AddActionBySpeed(newAction);
        }

        /// <summary>
        /// Keeps conditionAction.targets holding exactly the characters that have an ONTURN effect.
        /// A character is added at most once and is removed when no such effect remains.
        /// </summary>
        public void AddConditionAction(CharacterStats affectedCharacter)
        {
            bool applyCondition = affectedCharacter.conditionEffects.Find(onTurnCondition => onTurnCondition.effectType == EffectType.ONTURN) != null;
            bool containsCharacter = conditionAction.targets.Contains(affectedCharacter);
            if(applyCondition && !containsCharacter)
            {
                conditionAction.targets.Add(affectedCharacter);
            }
            else if(!applyCondition && containsCharacter)
            {
                conditionAction.targets.Remove(affectedCharacter);
            }
        }

        /// <summary>
        /// Rerolls until the chosen cell differs from the enemy's current one, so the enemy always
        /// moves.
        /// </summary>
        public void PlaceEnemy()
        {
            var enemyPlacement = grid[random.Next(grid.Count)];
            while(enemyPlacement == enemyStats.gridPlacement)
                enemyPlacement = grid[random.Next(grid.Count)];
            PlaceEnemy(enemyPlacement);
        }
        /// <summary>
        /// Frees the previous cell first. If the new cell holds a trap, the trap's action is
        /// appended to the end of the queue rather than sorted in, and the trap object is recorded
        /// for destruction when the next round starts.
        /// </summary>
        public void PlaceEnemy(GridPlacement enemyPlacement)
        {
            GridPlacement lastPlacement = enemyStats.gridPlacement;
            if(lastPlacement != null)
            {
                lastPlacement.ChangeGridColor(Color.black);
                lastPlacement.resident = null;
            }
            GameObject enemyObject = enemyStats.gameObject;
            if(enemyPlacement.resident != null && enemyPlacement.resident.GetComponent<Trap>() != null)
            {
                Trap targetTrap = enemyPlacement.resident.GetComponent<Trap>();
                targetTrap.grid = null;
                actionQueue.Add(targetTrap.SetUpTrap(enemyObject.GetComponent<EnemyStats>()));
                activatedTraps.Add(enemyPlacement.resident);
                
            }
            enemyPlacement.MoveToPlacement(enemyObject);
            enemyStats.gridPlacement = enemyPlacement;
        }

        /// <summary>
        /// Each call resolves at most one queue entry. When the queue is empty, pending conditions
        /// run and the method returns; a new round starts only on a confirm where conditionAction
        /// has no targets left.
        /// </summary>
        public void CombatTurn()
        {
            hudManager.HideScanLog();
            if(!actionQueue.Any())
            {
                // The condition pass checks its own first target for deaths before deciding
                // whether to run.
                CheckForDeadCharacters(conditionAction);
                if(conditionAction.targets.Count > 0)
                {
                    hudManager.PrintDialogue(conditionAction.PerformAction());
                    return;
                }
                else
                {
                    StartNewRound();
                    return;
                }
            }
            Action currentAction = actionQueue.First();
            // An entry whose attacker is null or dead is dropped without effect, but it is still
            // removed below.
            if(currentAction.Attacker != null && !currentAction.Attacker.IsDead)
            {
                hudManager.PrintDialogue(currentAction.PerformAction());
                RemoveFromPlayerItemActions(currentAction);
                CharacterStats attacker = currentAction.Attacker;
                if(players.Contains(attacker))
                {
                    hudManager.MoveMugshotToFront(attacker, true);
                }
                // Only the first remaining target is handled per entry. It is removed afterwards,
                // so the next entry of the same action hits the next target.
                if(currentAction.targets.Count > 0)
                {
                    AddConditionAction(currentAction.targets[0]);
                    CheckForDeadCharacters(currentAction);
                    currentAction.targets.RemoveAt(0);
                }
            }
            actionQueue.RemoveAt(0);
        }

        public void CheckForDeadCharacters(Action firstAction)
        {
            // Only the first target is checked: the one the action has just hit. A fallen player
            // is counted once, as it leaves livingPlayers.
            if(firstAction.targets.Count > 0)
            {
                CharacterStats recipient = firstAction.targets[0];
                if(livingPlayers.Contains(recipient as PlayerStats) && recipient.IsDead)
                {
                    deadPlayers++;
                    // The battle is lost once every player has fallen.
                    if(deadPlayers >= players.Length)
                        battleState = BattleState.LOST;
                    livingPlayers.Remove(recipient as PlayerStats);
                }
                else if(enemyStats.IsDead)
                {
                    battleState = BattleState.WON;
                }
            }
        }

        /// <summary>
        /// An item used by a player leaves the list. A Snatch by the enemy removes whichever item
        /// ResetItemAction returns.
        /// </summary>
        public void RemoveFromPlayerItemActions(Action currentAction)
        {
            if(currentAction is ItemAction && currentAction.Attacker is PlayerStats)
            {
                playerItemActions.Remove(currentAction as ItemAction);
            } 
            else if (currentAction is Snatch && currentAction.Attacker is EnemyStats)
            {
                playerItemActions.Remove((currentAction as Snatch).ResetItemAction());
            }
        }

        /// <summary>
        /// Destroys the triggered traps, then returns to SELECTMOVE with the fastest player
        /// choosing first, and clears the one-turn stats of the players and the enemy.
        /// </summary>
        public void StartNewRound()
        {
            foreach(GameObject trap in activatedTraps)
            {
                Destroy(trap);
            }
            if(deadPlayers <= players.Length)
            {
                battleState = BattleState.SELECTMOVE;
                currentPlayerIndex = 0;
                currentAction = null;
                PlayerTurn(currentPlayerIndex);
                foreach(PlayerStats p in players)
                {
                    hudManager.MoveMugshotToFront(p, false);
                    p.EndTurnStats();
                    // This call sits inside the player loop, so it runs once per player; it only
                    // zeroes fields and sets slider alpha, so repeated calls give the same result.
                    enemyStats.EndTurnStats();
                }
                
            }
            else
            {
                gameOver.SetActive(true);
            }
        }
    
        /// <summary>
        /// Win and Lose both only show the gameOver object.
        /// </summary>
        public void Lose()
        {
            gameOver.SetActive(true);
        }

        public void Win()
        {
            gameOver.SetActive(true);
        }

        /// <summary>
        /// Opens the feedback form in the browser, then quits the application.
        /// </summary>
        public void OpenFeedbackForm()
        {
            Application.OpenURL("https://feedback.example/form");
            Quit();
        }

        public void Quit()
        {
            Application.Quit();
        }
    }
}
