/*
 * Shows the current dialogue node on the dialogue canvas: its text and one button per choice the
 * player may take. Plain choices come first, then item choices for items the player holds; a click
 * hands the choice to DialogueManager.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using DialogueSystem.ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DialogueSystem
{
    public class DialogueUI : MonoBehaviour
    {
        public static DialogueUI Instance { get; private set; }

        [SerializeField] private TextMeshProUGUI nodeText;
        [SerializeField] private List<Button> choiceButtons = new List<Button>();

        void Awake()
        {
            Instance = this;
        }

        public void ShowNode(DialogueNode node)
        {
            nodeText.text = node.text;

            int shown = 0;
            foreach (var choice in node.choices.Where(c => AreMet(c.conditions)))
            {
                if (shown < choiceButtons.Count)
                {
                    ShowChoice(choiceButtons[shown++], choice.text, () => DialogueManager.Instance.SelectChoice(choice));
                }
            }

            foreach (var choice in node.itemChoices.Where(c => Inventory.Instance.HasItem(c.itemId) && AreMet(c.conditions)))
            {
                if (shown < choiceButtons.Count)
                {
                    ShowChoice(choiceButtons[shown++], choice.text, () => DialogueManager.Instance.SelectItemChoice(choice));
                }
            }

            for (; shown < choiceButtons.Count; shown++)
            {
                choiceButtons[shown].gameObject.SetActive(false);
            }
        }

        static bool AreMet(List<Condition> conditions)
        {
            return conditions == null || conditions.All(c => c.IsMet());
        }

        static void ShowChoice(Button button, string label, UnityAction onClick)
        {
            // Shown first: an inactive button's label is not found among its children.
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<TextMeshProUGUI>().text = label;
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(onClick);
        }
    }
}
