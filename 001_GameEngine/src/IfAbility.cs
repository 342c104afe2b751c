/*
 * A click on an ability object opens the zoomed view of the card on its parent, only in NORMAL or
 * CARD_INSPECT mode.
 */
using UnityEngine; 

public class IfAbility : MonoBehaviour {

    public void click()
    {
        if(MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.NORMAL
            || MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.CARD_INSPECT)
        {
           MainGameUIController.Instance.ShowZoomedViewOfNonBatched(GetCard());
        }
        
    }
       

    GarbeRio.GameEngine.Card GetCard()
    {
        GameObject card = gameObject.transform.parent.gameObject;
        IfCard tracker = card.GetComponent<IfCard>();
        return tracker.Card;
    }
}
