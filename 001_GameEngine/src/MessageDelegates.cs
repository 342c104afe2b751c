/*
 * Declares the callback shapes used by MessageCreator and by the popups. Every server callback
 * takes the error first, null on success, followed by the reply's fields.
 */
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;

// The callbacks of MessageCreator's verbs and of the popups, with what their replies carry.

public delegate void DelegateResult(string error);

public delegate void DelegateRegisterResult(string error, string account);

/// <summary>
/// The parameter order must match the argument order in MessageCreator._GetUserInfoAndCards,
/// because the values are passed by position.
/// </summary>
public delegate void DelegateUserInfoAndCards(string error, UserInformation userInfo, List<CardCountData> cardPool, List<DeckData> deckList,
	bool isDefaultDeckChosen, bool isBoosterChosen, int tutorialElite, bool userSkippedTutorial, List<int> tutorialsDone,
	List<RewardCards> rewardCards, int rankedMatches, int friendMatches, int influenceSpent, bool kickstarterCampaignEnabled, int ongoingDuel);

public delegate void DelegateDefaultDeckChosen(string error, DeckData deck, List<CardCountData> cardPool);

public delegate void DelegateAcceptRewardCards(string error, RewardCards rewards);

public delegate void DelegateCardReward(string error, int cardclass);

public delegate void DelegateGetInfluence(string error, int influence);

public delegate void DelegateRewardCardProductPrices(string error, RewardCardProductPrices productPrices);

public delegate void DelegateRedeemVoucher(string error, string description);

public delegate void DelegatePopup(bool answer);

/// <summary>
/// Passes the popup itself along with the pressed button as an int.
/// </summary>
public delegate void DelegatePopupInput(Popup sender, int buttonPressed);

public delegate void ShopClickCallback(object data, int tag);
