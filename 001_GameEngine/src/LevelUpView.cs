/*
 * Level-up reward screen for three reward cards: common, uncommon and rare. InitRewards must hand
 * it the RewardCards before Start, which reads the level, asks the server for prices and
 * influence, and shows an intro; dismissing the intro builds the cards. Unlock and redraw buttons
 * send server requests, and their callbacks store the returned card in rewardCards and pass it to
 * XPManager, while waitingServerResponse keeps to one request at a time. The check mark confirms
 * through a popup, after which the accepted cards go into CardStorage and the view destroys
 * itself.
 */
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

public class LevelUpView : MonoBehaviour, IDismissable
{
    /// <summary>
    /// Set when an unlock or redraw request goes out and cleared in its callback; each of those
    /// buttons, the check mark and exit do nothing while it is set.
    /// </summary>
    private bool waitingServerResponse;

    public GameObject MenuHeaderPrefab;
    private MenuHeader menuHeader;

    public GameObject CardPrefab;
    private IfZoomedCardReward commonCard;
    private IfZoomedCardReward uncommonCard;
    private IfZoomedCardReward rareCard;

    public Vector3 CommonCardPosition;
    public Vector3 UncommonCardPosition;
    public Vector3 RareCardPosition;

    public SpriteText commonStatus;
    public SpriteText uncommonStatus;
    public SpriteText rareStatus;

    public SpriteText commonRedrawPrice;
    public SpriteText uncommonRedrawPrice;
    public SpriteText rareRedrawPrice;
    public SpriteText uncommonUnlockPrice;
    public SpriteText rareUnlockPrice;
    public SpriteText influenceCounter;

    public float cardScale;

    public GameObject buttonUnlockUncommon;
    public GameObject buttonUnlockRare;

    public GameObject buttonRedrawCommon;
    public GameObject buttonRedrawUncommon;
    public GameObject buttonRedrawRare;

    public GameObject IntroScreen;
    public GameObject CardRewardScreen;
    public GameObject confirmAnimation;

    /// <summary>
    /// Given by InitRewards; a null uncommon or rare slot is shown locked, with an unlock button
    /// and the level that unlocks it.
    /// </summary>
    private RewardCards rewardCards;
    /// <summary>
    /// Filled by CallbackUpdatePrices and read there to fill the price labels.
    /// </summary>
    private RewardCardProductPrices prices;

    /// <summary>
    /// Kept so that ServerError makes no new popup while this one is still referenced.
    /// </summary>
    private Popup popup;

    private void Start()
    {
        UpdatePrices();
        UpdateInfluenceCount();

        menuHeader = ((GameObject)Instantiate(MenuHeaderPrefab)).GetComponent<MenuHeader>();
        menuHeader.transform.parent = transform;
        menuHeader.transform.localPosition = new Vector3(menuHeader.transform.localPosition.x, menuHeader.transform.localPosition.y, -1f);
        menuHeader.SetTitleText(Translations.GetString(1376).ToUpper());
        // rewardCards must already be set through InitRewards.
        menuHeader.SetSubtitleText(Translations.GetString(1377) + " " + this.rewardCards.level.ToString());

        // The card screen stays hidden until BackgroundPressed swaps it in for the intro.
        CardRewardScreen.SetActiveRecursively(false);
        // This loader text is disabled in CallbackUpdatePrices, whether or not the price request
        // failed.
        LoaderIcon.Get().SetFeedbackText(Translations.GetString(1050), false);
    }

    public void InitRewards(RewardCards rewardCards)
    {
        this.rewardCards = rewardCards;
    }

    private void InitializeCardRewardScreen()
    {
        menuHeader.SetTitleText(Translations.GetString(1684).ToUpper());

        commonCard = InstantiateCard(CommonCardPosition);
        uncommonCard = InstantiateCard(UncommonCardPosition);
        rareCard = InstantiateCard(RareCardPosition);

        if (rewardCards.common != null)
        {
            SetCard(rewardCards.common.Value, commonCard);
            commonCard.RotateShow(false);
            buttonRedrawCommon.SetActiveRecursively(true);
            commonStatus.Text = Translations.GetString(1434);
        }

        if (rewardCards.uncommon != null)
        {
            SetCard(rewardCards.uncommon.Value, uncommonCard);
            uncommonCard.RotateShow(false);
            buttonRedrawUncommon.SetActiveRecursively(true);
            buttonUnlockUncommon.SetActiveRecursively(false);
            uncommonStatus.Text = Translations.GetString(1434);
        }
        else
        {
            uncommonCard.RotateHide(false);
            buttonRedrawUncommon.SetActiveRecursively(false);
            buttonUnlockUncommon.SetActiveRecursively(true);

            // Uncommon unlocks every 5 levels and rare every 10; the status text shows the next
            // such level.
            int nextLevelUnlocksUncommon = UnlockRewardOnLevel(rewardCards.level, 5);
            uncommonStatus.Text = Translations.GetString(1432) + ": " + Translations.GetString(1381, nextLevelUnlocksUncommon).ToUpper();
        }

        if (rewardCards.rare != null)
        {
            SetCard(rewardCards.rare.Value, rareCard);
            rareCard.RotateShow(false);
            buttonRedrawRare.SetActiveRecursively(true);
            buttonUnlockRare.SetActiveRecursively(false);
            rareStatus.Text = Translations.GetString(1434);
        }
        else
        {
            rareCard.RotateHide(false);
            buttonRedrawRare.SetActiveRecursively(false);
            buttonUnlockRare.SetActiveRecursively(true);

            int nextLevelUnlocksRare = UnlockRewardOnLevel(rewardCards.level, 10);
            rareStatus.Text = Translations.GetString(1432) + ": " + Translations.GetString(1381, nextLevelUnlocksRare).ToUpper();
        }
    }

    /// <summary>
    /// Returns the smallest multiple of levels strictly above currentLevel: level 7 with 5 tries 8,
    /// 9, then returns 10; level 4 with 5 returns 5 at once; level 10 with 10 returns 20.
    /// </summary>
    private int UnlockRewardOnLevel(int currentLevel, int levels)
    {
        int i = currentLevel + 1;

        if (i % levels != 0)
        {
            do
            {
                i++;
            }

            while (i % levels != 0);
        }

        return i;
    }

    /// <summary>
    /// Cards are parented to this view, so destroying the view destroys them too; scale is applied
    /// evenly on all three axes.
    /// </summary>
    private IfZoomedCardReward InstantiateCard(Vector3 localPosition)
    {
        GameObject newCard = (GameObject)Instantiate(CardPrefab);
        newCard.transform.parent = transform;
        newCard.transform.localPosition = localPosition;
        newCard.transform.localScale = new Vector3(cardScale, cardScale, cardScale);

        return newCard.GetComponent<IfZoomedCardReward>();
    }

    /// <summary>
    /// Looks the card up by id in CardManager and then applies it through the overload below.
    /// </summary>
    public void SetCard(int cardId, IfZoomedCardReward zoomedCard)
    {
        Card card = CardManager.GetCopyOfCard(cardId);
        SetCard(card, zoomedCard);
    }

    public void SetCard(Card card, IfZoomedCardReward zoomedCard)
    {
        zoomedCard.Card = card;
        zoomedCard.RefreshColor();
    }

    private void UpdatePrices()
    {
        MessageCreator._RewardCardProductPrices(new DelegateRewardCardProductPrices(CallbackUpdatePrices));
    }

    private void CallbackUpdatePrices(string error, RewardCardProductPrices productPrices)
    {
        if (error == null)
        {
            prices = productPrices;

            // Each price is shown as a number followed by " ~", in the same format as the
            // influence counter.
            commonRedrawPrice.Text = prices.redrawCommon + " ~";
            uncommonRedrawPrice.Text = prices.redrawUncommon + " ~";
            rareRedrawPrice.Text = prices.redrawRare + " ~";

            uncommonUnlockPrice.Text = prices.unlockUncommon + " ~";
            rareUnlockPrice.Text = prices.unlockRare + " ~";
        }
        else
        {
            Debug.LogError(error);
        }

        LoaderIcon.Get().Disable();
    }

    private void UpdateInfluenceCount()
    {
        MessageCreator._GetInfluence(new DelegateGetInfluence(DelegateUpdateInfluenceCount));
    }

    private void DelegateUpdateInfluenceCount(string error, int influence)
    {
        if (error == null)
        {
            influenceCounter.Text = influence + " ~";
        }
        else
        {
            // On error the counter shows a translated text instead of a number.
            influenceCounter.Text = Translations.GetString(1042);
        }
    }

    private void BackgroundPressed()
    {
        // Only the first press acts, because the intro is then inactive, so the cards are
        // instantiated once.
        if (IntroScreen.active)
        {
            IntroScreen.SetActiveRecursively(false);
            CardRewardScreen.SetActiveRecursively(true);
            InitializeCardRewardScreen();
        }
    }

    private void ButtonUnlockUncommonCardPressed()
    {
        if (!waitingServerResponse)
        {
            // Unlock reuses the redraw callback for this rarity, which also turns the locked slot
            // into a normal one.
            MessageCreator._UnlockCardReward(new DelegateCardReward(DelegateSetUncommonCard), (int)CardRarity.UNCOMMON, rewardCards.level);
            EventReporter.ReportEvent("PLAYER_UNLOCKS_CARD_AT_LEVEL_UP", true, false, "Rarity", "Uncommon");
            waitingServerResponse = true;
            // The influence count is fetched alongside the request, not after its reply.
            UpdateInfluenceCount();

            // The button stays grey until the reply, and only an error reply enables the unlock
            // button again.
            SetButtonActive(buttonUnlockUncommon, false);
        }
    }

    private void ButtonUnlockRareCardPressed()
    {
        if (!waitingServerResponse)
        {
            MessageCreator._UnlockCardReward(new DelegateCardReward(DelegateSetRareCard), (int)CardRarity.RARE, rewardCards.level);
            EventReporter.ReportEvent("PLAYER_UNLOCKS_CARD_AT_LEVEL_UP", true, false, "Rarity", "Rare");
            waitingServerResponse = true;
            UpdateInfluenceCount();

            SetButtonActive(buttonUnlockRare, false);
        }
    }

    private void ButtonRedrawCommonCardPressed()
    {
        if (!waitingServerResponse)
        {
            // The old card turns away now and turns back in DelegateSetCommonCard, showing the new
            // card or, on error, the old one.
            commonCard.RotateHide(true);
            // The redraw button is only activated while this slot holds a card, so .Value is set
            // here.
            EventReporter.ReportEvent("PLAYER_REROLLS_CARD_AT_LEVEL_UP", true, false, "Old Card", CardManager.GetCopyOfCard(rewardCards.common.Value).DebugName, "Rarity", "Common");
            MessageCreator._RedrawCardReward(new DelegateCardReward(DelegateSetCommonCard), (int)CardRarity.COMMON, rewardCards.level);
            waitingServerResponse = true;
            UpdateInfluenceCount();

            SetButtonActive(buttonRedrawCommon, false);
        }
    }

    private void ButtonRedrawUncommonCardPressed()
    {
        if (!waitingServerResponse)
        {
            uncommonCard.RotateHide(true);
            EventReporter.ReportEvent("PLAYER_REROLLS_CARD_AT_LEVEL_UP", true, false, "Old Card", CardManager.GetCopyOfCard(rewardCards.uncommon.Value).DebugName, "Rarity", "Uncommon");
            MessageCreator._RedrawCardReward(new DelegateCardReward(DelegateSetUncommonCard), (int)CardRarity.UNCOMMON, rewardCards.level);
            waitingServerResponse = true;
            UpdateInfluenceCount();

            SetButtonActive(buttonRedrawUncommon, false);
        }
    }

    private void ButtonRedrawRareCardPressed()
    {
        if (!waitingServerResponse)
        {
            rareCard.RotateHide(true);
            EventReporter.ReportEvent("PLAYER_REROLLS_CARD_AT_LEVEL_UP", true, false, "Old Card", CardManager.GetCopyOfCard(rewardCards.rare.Value).DebugName, "Rarity", "Rare");
            MessageCreator._RedrawCardReward(new DelegateCardReward(DelegateSetRareCard), (int)CardRarity.RARE, rewardCards.level);
            waitingServerResponse = true;
            UpdateInfluenceCount();

            SetButtonActive(buttonRedrawRare, false);
        }
    }

    private void SetButtonActive(GameObject button, bool state)
    {
        // Every object in the button's hierarchy that has a SetColor method gets white or gray;
        // those without one are skipped without an error.
        button.BroadcastMessage("SetColor", state ? Color.white : Color.gray, SendMessageOptions.DontRequireReceiver);
        // Input is switched only on the UIButton of the object itself.
        button.transform.GetComponent<UIButton>().controlIsEnabled = state;
    }

    private void ButtonExitPressed()
    {
        if (!waitingServerResponse)
        {
            DestroyView();
        }
    }

    public void BackButtonPressed()
    {
        // Back on the intro opens the cards; back on the card screen acts like the check mark and
        // asks for confirmation.
        if (IntroScreen.activeSelf)
        {
            BackgroundPressed();
        }
        else
        {
            ButtonCheckMarkPressed();
        }
    }

    private void ButtonCheckMarkPressed()
    {
        if (!waitingServerResponse)
        {
            // Builds the confirmation text from the translated names of the shown cards; uncommon
            // and rare are added only when their card is set.
            string properties = Translations.GetString(1433) + " " + Translations.GetString(commonCard.Card.NameKey);

            if (uncommonCard.Card != null)
            {
                properties += ", " + Translations.GetString(uncommonCard.Card.NameKey);
            }

            if (rareCard.Card != null)
            {
                properties += ", " + Translations.GetString(rareCard.Card.NameKey);
            }

            SimplePopup popup = SimplePopup._PopupSmall();
            // The answer goes to PopupHandlerRewardsAccepted, which shows the animation hidden
            // next again if the player declines.
            popup.Initialize(new DelegatePopup(PopupHandlerRewardsAccepted), string.Empty, properties, false, -30, true, Translations.GetString(1389), true, Translations.GetString(1397), true, true);

            confirmAnimation.SetActive(false);
        }
    }

    private void DelegateSetCommonCard(string error, int cardclass)
    {
        // On error the current card turns back unchanged; on success the slot, the card view and
        // XPManager all take the new id.
        if (error != null)
        {
            ServerError(error);
            commonCard.RotateShow(true);
        }
        else
        {
            rewardCards.common = cardclass;
            SetCard(cardclass, commonCard);
            commonCard.RotateShow(true);

            XPManager.Instance.ReplaceRewardCards(rewardCards);
        }

        // Cleared after either outcome so that the next request can go out.
        waitingServerResponse = false;

        SetButtonActive(buttonRedrawCommon, true);
    }

    private void DelegateSetUncommonCard(string error, int cardclass)
    {
        if (error != null)
        {
            ServerError(error);
            uncommonCard.RotateShow(true);
            // A refused unlock can be tried again.
            SetButtonActive(buttonUnlockUncommon, true);
        }
        else
        {
            rewardCards.uncommon = cardclass;
            SetCard(cardclass, uncommonCard);
            // A card won by unlocking turns the slot from locked into a redrawable one.
            buttonRedrawUncommon.SetActiveRecursively(true);
            buttonUnlockUncommon.SetActiveRecursively(false);
            uncommonStatus.Text = Translations.GetString(1434);
            uncommonCard.RotateShow(true);

            XPManager.Instance.ReplaceRewardCards(rewardCards);
        }

        waitingServerResponse = false;

        // Runs after both outcomes, so the redraw button is enabled again even when the slot stays
        // locked and that button is inactive.
        SetButtonActive(buttonRedrawUncommon, true);
    }

    private void DelegateSetRareCard(string error, int cardclass)
    {
        if (error != null)
        {
            ServerError(error);
            rareCard.RotateShow(true);
            SetButtonActive(buttonUnlockRare, true);
        }
        else
        {
            rewardCards.rare = cardclass;
            SetCard(cardclass, rareCard);
            buttonRedrawRare.SetActiveRecursively(true);
            buttonUnlockRare.SetActiveRecursively(false);
            rareStatus.Text = Translations.GetString(1434);
            rareCard.RotateShow(true);

            XPManager.Instance.ReplaceRewardCards(rewardCards);
        }

        waitingServerResponse = false;

        SetButtonActive(buttonRedrawRare, true);
    }

    private void DelegateAcceptRewards(string error, RewardCards rewards)
    {
        // On error the view stays open.
        if (error != null)
        {
            ServerError(error);
        }
        else
        {
            // Cards are added to the pool from the server's reply, not from rewardCards, one for
            // each rarity present.
            if (rewards.common != null)
            {
                CardStorage.Instance.AddCardToPool(rewards.common.Value);
            }

            if (rewards.uncommon != null)
            {
                CardStorage.Instance.AddCardToPool(rewards.uncommon.Value);
            }

            if (rewards.rare != null)
            {
                CardStorage.Instance.AddCardToPool(rewards.rare.Value);
            }

            XPManager.Instance.RewardsClaimed();

            // Start the collection tutorial after claiming the level 5 rewards
            if (rewards.level == 5 && !TutorialManager.Instance.IsTutorialDone(TutorialManager.TutorialProgress.MY_COLLECTION))
            {
                TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.MY_COLLECTION;
                StateMachine.Trigger(SM_EVENTS.TutorialScreen);
            }

            // The view is destroyed last, after any tutorial trigger.
            DestroyView();
        }
    }

    private void DestroyView()
    {
        // Deactivating first hides the view at once, because Destroy only takes effect at the end
        // of the frame.
        gameObject.SetActiveRecursively(false);
        Destroy(gameObject);
    }

    private void ServerError(string error)
    {
        // While popup still references an earlier popup no new one is made, but the error is still
        // logged.
        if (popup == null)
        {
            // Errors are matched by substring; one that matches none of the three gets no popup,
            // only the log line.
            if (error.Contains("Not enough influence"))
            {
                popup = Popup._Create();
                // This popup's buttons go to PopupHandlerGoToShop, where button 2 opens the
                // influence shop.
                popup.InputHandler = new DelegatePopupInput(PopupHandlerGoToShop);
                popup.Message = Translations.GetString(1099);
                popup.AddButton(Translations.GetString(1119), Translations.GetString(1650));
                popup.DestroySelf = true;
                popup.Z = -35f;
            }

            if (error.Contains("Rewards already accepted"))
            {
                popup = Popup._Create();
                popup.Message = Translations.GetString(1655);
                popup.AddButton(Translations.GetString(1430));
                popup.Z = -35f;
                popup.DestroySelf = true;
            }

            if (error.Contains("Unable to connect server"))
            {
                popup = Popup._Create();
                popup.Message = Translations.GetString(1325) + "\n" + Translations.GetString(1654);
                Debug.Log(popup.Message);
                popup.AddButton(Translations.GetString(1430));
                popup.Z = -35f;
                popup.DestroySelf = true;
            }
        }

        Debug.LogError(error);
    }

    private void PopupHandlerRewardsAccepted(bool accepted)
    {
        // Declining shows the confirm animation again, which ButtonCheckMarkPressed had hidden.
        if (accepted)
        {
            MessageCreator._AcceptCardRewards(new DelegateAcceptRewardCards(DelegateAcceptRewards), this.rewardCards.level);
        }
        else
        {
            confirmAnimation.SetActive(true);
        }
    }

    private void PopupHandlerUserAcceptRewards(Popup sender, int buttonPressed)
    {
    }

    private void PopupHandlerGoToShop(Popup sender, int buttonPressed)
    {
        // Button 1 triggers nothing more; button 2 switches to the influence shop screen.
        switch (buttonPressed)
        {
            case 1:
                break;
            case 2:
                StateMachine.Trigger(SM_EVENTS.ShopScreenInfluence);
                break;
        }
    }

    private void PopupResponseGoToShop(bool response)
    {
        Debug.Log("Go to influence shop: " + response);
    }

    private void PopupResponseRewardsAlreadyAccepted()
    {
    }

    private void PopupResponseConnectionFailed()
    {
    }

    void IDismissable.Dismiss(float time)
    {
        // pressing background
        BackgroundPressed();
    }
}
