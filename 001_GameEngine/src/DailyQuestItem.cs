/*
 * Fills one daily-quest slot. An open quest shows its name, its progress and either an influence
 * number or a card icon. A finished quest shows only a fixed translated label, with every reward
 * widget hidden. Each call also logs a one-line summary.
 */
using UnityEngine;


public class DailyQuestItem : MonoBehaviour
{
	[SerializeField]
	private PackedSprite _influenceRewardIcon;
	[SerializeField]
	private PackedSprite _cardRewardIcon;
	[SerializeField]
	private SpriteText _questNameText;
	[SerializeField]
	private SpriteText _rewardAmountText;
	[SerializeField]
	private SpriteText _progressionText;
	[SerializeField]
	private NumberDisplay _influence;
	
	public void Set(QuestManager.Quest quest, bool inProgress)
	{
		if(inProgress)
		{
			_questNameText.Text = quest.Name;
			// Only the first quest part is shown. Additive counts display current / required, such
			// as 2 / 5, and any other count type shows a fixed 0 / 1.
			string progression = quest.questParts[0].countType == QuestManager.QuestPart.CountType.ADDITIVE ? quest.questParts[0].currentCount.ToString() + " / " + quest.questParts[0].requiredCount : "0 / 1";
			_progressionText.Text = progression;
			_influenceRewardIcon.gameObject.SetActive(false);
			_rewardAmountText.Text = string.Empty;
			
			if(quest.questReward.type == GarbeRio.Extraordinaries.Server.QuestRewardType.INFLUENCE)
			{
				_influence.gameObject.SetActive(true);
				_cardRewardIcon.gameObject.SetActive(false);
				_influence.SetNumber(quest.questReward.count);
				_influence.SetAppendedText(" ~");
			}
			else
			{
				_influence.gameObject.SetActive(false);
				_cardRewardIcon.gameObject.SetActive(true);
			}
		}
		else
		{
			_questNameText.Text = Translations.GetString(1988);
			_influenceRewardIcon.gameObject.SetActive(false);
			_cardRewardIcon.gameObject.SetActive(false);
			_influence.gameObject.SetActive(false);
		}
		// This text is used only in the log line. For finished quests the log prints just the
		// label text.
		string reward = quest.questReward.type == GarbeRio.Extraordinaries.Server.QuestRewardType.INFLUENCE ? quest.questReward.count + " influence" : "a card";
		Debug.Log("Daily quest: " + _questNameText.Text + (inProgress ? ", " + _progressionText.Text + ", reward " + reward : string.Empty));
	}
}
