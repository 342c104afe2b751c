/*
 * Shows the player's daily quests in a row of slots, or a completed view when every daily is done
 * or none exist. Start builds the items from QuestManager and starts a coroutine that retries
 * every frame until dailies arrive. After that it refreshes the countdown text every 10 seconds,
 * or every second while QuestManager reports an update is pending. When that pending flag clears,
 * the list is rebuilt once so the new set replaces the old one. The container is offset vertically
 * by FriendsOverlay's y position, both at start and again one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DailyQuestContainer : MonoBehaviour
{
	[SerializeField]
	private Transform _dailyView;
	[SerializeField]
	private Transform _completeView;
	[SerializeField]
	private GameObject _dailyQuestItem;
	[SerializeField]
	private SpriteText minutesToNewDailies;
	
	[SerializeField]
	private List<Transform> _dailyPos = new List<Transform>();
	
	private List<QuestManager.Quest> dailies = new List<QuestManager.Quest>();
	private List<DailyQuestItem> dailyQuestItems = new List<DailyQuestItem>();
	private int completeCount;
	private bool allComplete;
	private Vector3 origPos = Vector3.zero;

	
	void Start()
	{
		SetDailies();
		StartCoroutine(DailyTimerCounter());
		
		origPos = transform.position;
		transform.position = origPos + new Vector3(0,FriendsOverlay.Instance.transform.position.y,0);
	}
	
	private void SetDailies()
	{
		// Previously created items are destroyed first, so calling this again replaces the list
		// rather than duplicating it.
		if(dailyQuestItems.Count > 0)
		{
			foreach(DailyQuestItem item in dailyQuestItems)
			{
				Destroy(item.gameObject);
			}
			dailyQuestItems.Clear();
		}
		
		allComplete = false;
		completeCount = 0;
		dailies = QuestManager.Instance.GetDailies();
		if(dailies.Count > 0)
		{
			int i = 0;
			foreach(QuestManager.Quest quest in dailies)
			{
				GameObject item = Instantiate(_dailyQuestItem) as GameObject;
				// Only IN_PROGRESS quests count as open. Any other status is shown as finished and
				// adds to completeCount, so three dailies with three finished sets allComplete.
				if(quest.status == GarbeRio.Extraordinaries.Server.QuestStatus.IN_PROGRESS)
				{
					item.GetComponent<DailyQuestItem>().Set(quest, true);
				}
				else
				{
					item.GetComponent<DailyQuestItem>().Set(quest, false);
					completeCount += 1;
				}
				
				item.transform.parent = _dailyPos[i];
				item.transform.position = _dailyPos[i].position;
				i++;
				dailyQuestItems.Add(item.GetComponent<DailyQuestItem>());
			}
			
			if(completeCount >= dailies.Count) allComplete = true;
		}
		else allComplete = true;
		
		_dailyView.gameObject.SetActive(!allComplete);
		_completeView.gameObject.SetActive(allComplete);
	}
	
	private IEnumerator DailyTimerCounter()
	{
		yield return null;
		// Reapplies the offset after one frame, so a position FriendsOverlay takes during its
		// first frame is picked up.
		transform.position = origPos + new Vector3(0,FriendsOverlay.Instance.transform.position.y,0);
		while(dailies.Count == 0)
		{
			yield return null;
			SetDailies();
		}
		bool needNewDailies = false;
		while(true)
		{
			bool needsUpdate = false;
			int timeInMinutes = Mathf.Max(QuestManager.Instance.TimeToNewDailies(out needsUpdate), 0);
			
			// needNewDailies latches while an update is pending, and the rebuild happens on the
			// first poll after needsUpdate goes false.
			if(needsUpdate)
				needNewDailies = true;
			else if(needNewDailies && !needsUpdate)
			{
				SetDailies();
				needNewDailies = false; 
			}
			
			// Minutes are split into hours and minutes, so 135 gives 2 and 15. Negative times were
			// already clamped to 0 above.
			string timeText = Translations.GetString(2079, timeInMinutes / 60, timeInMinutes % 60);
			if(timeText != minutesToNewDailies.Text)
				Debug.Log(timeText);
			minutesToNewDailies.Text = timeText;
			yield return new WaitForSeconds(needsUpdate ? 1.0f : 10.0f);
		}
	}
}
