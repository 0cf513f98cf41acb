/*
 * Connects the combat HUD to the battle system. It builds player cards and backpack item buttons,
 * wires their clicks to action selection, target selection and menu toggling, and feeds a queue of
 * dialogue lines through a typewriter. Awake builds the backpack first, and the enemy must be set,
 * through AddEnemyLimbs or the inspector, before AddPlayerCard runs, since that reads EnemyStat.
 * Cards are stored by character name, and GetPlayerCard, SetConditionToCard and the enable and
 * show calls all look them up there. Confirm prints the queue's head, and the typewriter's
 * completion event removes that head once its text has fully shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace Combat
{
    public class HUDManager: MonoBehaviour
    {
        /// <summary>
        /// Writes dialogue text; Awake subscribes to its completion event to advance dialogueQueue.
        /// </summary>
        [SerializeField]
        private TypewriterText typewriter;
        [SerializeField]
        private ScanLog scanLog;
        /// <summary>
        /// Each Action found under this object becomes one item button in SetBackpack.
        /// </summary>
        [SerializeField]
        private GameObject backpack;
        /// <summary>
        /// The first child of this object is the template SetBackpack clones. Its parent is the
        /// panel the backpack button toggles, and that panel's first child is the back button.
        /// </summary>
        [SerializeField]
        private GameObject itemButtons;
        
        /// <summary>
        /// Player card instances keyed by character name; a second card with the same name replaces
        /// the first entry.
        /// </summary>
        private readonly Dictionary<string, GameObject> playerCards = new Dictionary<string, GameObject>();

        public GameObject playerCardParent;
        public GameObject enemy;

        [SerializeField]
        private BattleSystem battleSystem;

        private ConditionHudManager conditionHudManager;

        public EnemyStats EnemyStat
        {
            get { return enemy.GetComponent<EnemyStats>(); }
        }

        /// <summary>
        /// Lines waiting to be shown; the head is the line being printed or the next one to print.
        /// </summary>
        public List<string> dialogueQueue = new List<string>();

        /// <summary>
        /// The backpack is built at wake, so backpack, itemButtons and battleSystem must already be
        /// assigned in the inspector.
        /// </summary>
        private void Awake()
        {
            conditionHudManager = GetComponent<ConditionHudManager>();
            typewriter.TypewriterCompleted += TypewriterCompleted;
            SetBackpack();
        }

        /// <summary>
        /// Drops the line that just finished so the next Confirm prints the following one; does
        /// nothing on an empty queue or when the finished line is not the queue's head.
        /// </summary>
        public void TypewriterCompleted()
        {
            if (dialogueQueue.Any() && dialogueQueue[0] == typewriter.GetComponent<TMPro.TMP_Text>().text)
            {
                dialogueQueue.RemoveAt(0);
            }
        }

        /// <summary>
        /// The typewriter gets the Confirm first, and the queue's head is printed only if nothing
        /// is being written afterwards. For queue ["A","B"], one Confirm prints A, its completion
        /// drops A, and the next Confirm prints B.
        /// </summary>
        public void Confirm()
        {
            typewriter.Confirm();
            if (dialogueQueue.Any() && !typewriter.IsTalking)
            {
                PrintDialogue(dialogueQueue.First());
            }
        }

        public void UpdateDialogueQueue(string[] newDialogueQueue)
        {
            // Copies the array into a new list, so later changes to the caller's array do not
            // reach the queue.
            dialogueQueue = new List<string>(newDialogueQueue);
        }

        public bool IsTalking()
        {
            return typewriter.IsTalking;
        }

        public bool speedText
        {
            get => typewriter.speedUpText;
            set => typewriter.speedUpText = value;
        }

        public void PrintDialogue(string newDialogue)
        {
            typewriter.WriteText(newDialogue);
        }

        public void AddEnemyLimbs(EnemyStats enemyStats)
        {
            // The local variable shadows the field; assigning it to this.enemy makes EnemyStat
            // read this enemy.
            var enemy = enemyStats.gameObject;
            this.enemy = enemy;
            // Every Button under the enemy selects its own GameObject as the target when clicked.
            foreach (var limb in enemy.GetComponentsInChildren<Button>())
            {
                SetButtonToSelectTarget(limb);
            }
        }

        private void SetButtonToSelectTarget(Button button)
        {
            button.onClick.AddListener(() => { battleSystem.SelectTarget(button.gameObject); });
        }

        private void SetPlayerSliders(PlayerCard playerCard, PlayerStats playerStats)
        {
            // Sliders come in hierarchy order: the first is health and must exist, and a second,
            // when present, is BP.
            var sliders = playerCard.GetComponentsInChildren<Slider>();
            playerStats.healthSlider = sliders[0];
            playerStats.UpdateHealth();
            if (sliders.Length > 1)
            {
                playerStats.bpSlider = sliders[1];
                playerStats.UpdateBP();
            }
        }

        public void AddPlayerCard(PlayerStats newPlayerStats)
        {
            // EnemyStat is read here and below, so the enemy must be set before any card is added.
            newPlayerStats.HudManager = this;
            EnemyStat.HudManager = this;
            var playerCard = Instantiate(newPlayerStats.PlayerCard);
            newPlayerStats.playerCard = playerCard;
            
            
            var playerCardCs = playerCard.GetComponent<PlayerCard>();
            playerCardCs.SetPlayerSelectButton(newPlayerStats);
            SetButtonToSelectTarget(playerCardCs.playerSelect);
            // Recorded so ToggleLimbsAndMenus can show or hide all player select buttons together.
            playerSelectButtons.Add(playerCardCs.playerSelect.gameObject);
            SetPlayerSliders(playerCardCs, newPlayerStats);
            // Puts the card under the canvas
            playerCard.transform.SetParent(playerCardParent.transform);
            playerCards[newPlayerStats.name] = playerCard;
            // Inactive buttons are included, so buttons in hidden submenus are wired too. The
            // toggle listener is added before the tag-specific ones, so a click hides limbs and
            // menus before it selects an action.
            foreach (Button button in playerCard.GetComponentsInChildren<Button>(true))
            {
                SetButtonToToggleLimbs(button);
                // Sets the button actions
                Enum.TryParse(button.gameObject.tag, out TagField buttonTag);
                // On an unknown tag the parse above leaves Enemy, the enum's default. That value
                // matches no case below, so such a button gets only the toggle listener and this
                // HUD.
                button.GetComponent<ButtonDescription>().HudManager = this;
                switch (buttonTag)
                {
                    // Action and gun buttons get their action set up and a click that selects the
                    // action. This player also becomes attacker on every Action component of the
                    // button.
                    case TagField.ActionButton:
                    case TagField.GunButton:
                        UpdateActions(button, newPlayerStats);
                        SetActionToButtonListener(button);
                        foreach (Action action in button.GetComponents<Action>())
                        {
                            action.SetAttacker(newPlayerStats);
                        }

                        break;
                    // The backpack button toggles the item panel and hands the item buttons this
                    // player.
                    case TagField.BackpackButton:
                        SetBackpackButton(button);
                        button.GetComponent<SetBackpackActions>().SetItemButtons(itemButtons, newPlayerStats);
                        break;
                    // Menu and go-back buttons are wired only when they carry ScanEnemyActions.
                    case TagField.MenuButton:
                    case TagField.GoBackButton:
                        SetEnemyActionsButton(button, newPlayerStats);
                        break;
                }

                // Disables button interactibility
                var buttonInteractable = button.GetComponent<ButtonInteractable>();
                // Buttons start non-interactable, except go-back and player select buttons.
                if (buttonInteractable != null &&
                    buttonTag != TagField.GoBackButton &&
                    buttonTag != TagField.SelectPlayerButton)
                {
                    buttonInteractable.SetInteractible(false);
                }
            }

            // Cards start hidden until EnableOrDisablePlayercard or ShowOrHideCard shows them.
            ShowOrHideCard(newPlayerStats, false);
        }

        public void SetActionToButtonListener(Button button)
        {
            button.onClick.AddListener(() => { SetActionToButton(button); });
        }

        public void SetBackpackButton(Button button)
        {
            button.GetComponent<ToggleView>().hideMe = itemButtons.transform.parent.gameObject;
        }

        public void SetBackpack()
        {
            // The first child is only a template: it is cloned once per item and destroyed at the
            // end.
            var buttonPrimitive = itemButtons.transform.GetChild(0).gameObject;
            var backButton = itemButtons.transform.parent.GetChild(0).GetComponent<Button>();
            SetButtonToToggleLimbs(backButton);
            // Each Action under the backpack becomes one button that shows the item's sprite and
            // is registered in battleSystem.playerItemActions.
            foreach (Action action in backpack.GetComponentsInChildren<Action>())
            {
                var actionButton = Instantiate(buttonPrimitive, itemButtons.transform);
                var itemAction = actionButton.GetComponent<ItemAction>();
                itemAction.SetItem(action.gameObject);
                battleSystem.playerItemActions.Add(itemAction);
                actionButton.GetComponent<ButtonDescription>().HudManager = this;
                var button = actionButton.GetComponent<Button>();
                button.image.sprite = action.GetComponent<SpriteRenderer>().sprite;
                SetActionToButtonListener(button);
            }

            // Removing the template leaves only the clones; if the backpack has no actions, no
            // item button is created.
            Destroy(buttonPrimitive);
        }

        public void SetEnemyActionsButton(Button button, PlayerStats newPlayerStats)
        {
            // An unlogged enemy leaves this button forced off. A logged enemy becomes its target,
            // and each robot action button it sets up selects itself as the action.
            if (button.TryGetComponent(out ScanEnemyActions scanEnemyActions))
            {
                scanEnemyActions.attacker = newPlayerStats;
                scanEnemyActions.HudManager = this;
                if (EnemyStat.logged)
                {
                    scanEnemyActions.targets.Add(EnemyStat);
                    foreach (var robotActionButton in scanEnemyActions.SetUpRobotActions(EnemyStat))
                    {
                        robotActionButton.onClick.AddListener(() => SetActionToButton(robotActionButton));
                    }
                }
                else
                {
                    button.GetComponent<ButtonInteractable>().ForceDisable(true);
                }
            }
        }

        public void MoveMugshotToFront(CharacterStats playerStats, bool enabled)
        {
            GetPlayerCard(playerStats).MoveMugshotToFront(enabled);
        }

        /*
         * Gets the transform of the Player Card
         */
        public PlayerCard GetPlayerCard(CharacterStats characterStats)
        {
            // Looks the card up by name, so a character without a card throws
            // KeyNotFoundException; SetConditionToCard checks for the key first.
            return playerCards[characterStats.name].GetComponent<PlayerCard>();
        }

        /*
         * Helper function for updating actions
         */
        public void UpdateActions(Button button, CharacterStats characterStats)
        {
            print(button.name);
            // Only the first of Scan, RandomAction or BoostedAttack that is found gets set up,
            // while any Action gets its attacker afterwards.
            if (button.TryGetComponent(out Scan scan))
            {
                scan.scanlog = scanLog;
            }
            else if (button.TryGetComponent(out RandomAction randomAction))
            {
                randomAction.BattleSystem = battleSystem;
            }
            else if (button.TryGetComponent(out BoostedAttack boostedAttack))
            {
                // The enemy is a target only while the boost is computed; the targets list is then
                // replaced with an empty one.
                boostedAttack.targets.Add(EnemyStat);
                boostedAttack.UpdateBoost();
                boostedAttack.targets = new List<CharacterStats>();
            }

            if (button.TryGetComponent(out Action action))
            {
                action.SetAttacker(characterStats);
            }
        }

        /*
         * Hides the limbs and enemy menus when the button is clicked
         */
        public void SetButtonToToggleLimbs(Button button)
        {
            button.onClick.AddListener(() =>
            {
                print("Limbies?");
                ToggleLimbsAndMenus(false, button);
            });
        }

        public void SetConditionToCard(CharacterStats characterStats)
        {
            // The newest condition, the last entry of each list, is shown, and Last throws if
            // either list is empty.
            if (playerCards.ContainsKey(characterStats.name))
            {
                GetPlayerCard(characterStats).SetConditionToCard(
                    characterStats.ConditionStatuses.Last(),
                    conditionHudManager.GetBackdrop(characterStats.conditionEffects.Last()),
                    conditionHudManager.GetForeground(characterStats.conditionEffects.Last()));
            }
        }

        /// <summary>
        /// Submenu opened by the last clicked ToggleView button, kept so that the next toggle can
        /// hide it.
        /// </summary>
        [HideInInspector]
        public GameObject activeSubmenu = null;

        public void ToggleLimbsAndMenus(bool buttonToggle, Button button)
        {
            // Limbs are switched together with the player select buttons at the end of this
            // method.
            EnemyStat.ToggleLimbs(buttonToggle);

            // Makes enemy move menu actions or color toggle back to default
            if (activeSubmenu != null)
            {
                // The remembered submenu is set to buttonToggle before it is replaced, so a false
                // call closes the submenu opened earlier.
                activeSubmenu.SetActive(buttonToggle);
            }

            // Toggles submenus and check move menu for toggle if submenu exists
            if (button.TryGetComponent(out ToggleView toggleView) && toggleView.hideMe.activeSelf)
            {
                // A button whose ToggleView target is active becomes the remembered submenu; any
                // other button clears it.
                activeSubmenu = toggleView.hideMe;
            }
            else
            {
                activeSubmenu = null;
            }

            foreach (var selectButton in playerSelectButtons)
            {
                selectButton.SetActive(buttonToggle);
            }
        }

        public void TogglePlayerSelect(bool buttonToggle)
        {
            // Enables or disables the select button on every card.
            foreach (var cards in playerCards)
            {
                cards.Value.GetComponent<PlayerCard>().EnableButton(buttonToggle);
            }
        }

        /// <summary>
        /// Select button objects of all cards, in the order the cards were added.
        /// </summary>
        private List<GameObject> playerSelectButtons = new List<GameObject>();

        public void SetActionToButton(Button button)
        {
            battleSystem.SelectAction(button.gameObject);
        }

        public void HideScanLog()
        {
            // The log is reset only while its component is active and enabled.
            if (scanLog.isActiveAndEnabled)
            {
                scanLog.ResetScanLog();
            }
        }

        public void EnableOrDisablePlayercard(PlayerStats player, bool enable)
        {
            // Buttons are switched before the card is shown or hidden.
            EnableOrDisableButtons(player, enable);
            ShowOrHideCard(player, enable);
        }

        public void EnableOrDisableButtons(PlayerStats player, bool enable)
        {
            GetPlayerCard(player).EnableOrDisableButton(enable);
        }

        public void ShowOrHideCard(PlayerStats player, bool showCard)
        {
            GetPlayerCard(player).ShowOrHideCard(showCard);
        }
    }
}
