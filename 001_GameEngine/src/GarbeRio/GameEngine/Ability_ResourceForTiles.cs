/*
 * Turns every empty normal node controlled by the caster into a neutral node and adds one resource
 * to pEffect for each, then applies pEffect through the base class. Three such nodes give three
 * resources. A spell leaves the hand first unless a trigger is set.
 */
namespace GarbeRio.GameEngine
{
    public class Ability_ResourceForTiles : Ability
    {
        public Ability_ResourceForTiles(Card owner) : base(owner) { }
        public Ability_ResourceForTiles(Ability_ResourceForTiles c) : base(c) { }

        public override bool ActivatePlayerAbility()
        {
            if (card is Spell && trigger == null)
            {
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            foreach (Node node in card.Game.Grid.GetAllNodes())
            {
                if (node.GetActiveStats().type == NodeStats.NODE_TYPE.NORMAL &&
                (int?)node.GetActiveStats().controlledBy == (int)card.Owner &&
                node.Card == null)

                {
                    // The count is added to the value already in pEffect; both active and
                    // persistent control are set neutral before NotifyOwnerChanged reports the
                    // change.
                    pEffect.pEffect.resources += 1;
                    node.GetActiveStats().controlledBy = Node.NodeOwner.NEUTRAL;
                    node.GetPersistentStats().controlledBy = Node.NodeOwner.NEUTRAL;
                    node.NotifyOwnerChanged();
                }
            }

            base.ActivatePlayerAbility();
            return true;
        }

        public override object Clone()
        {
            return new Ability_ResourceForTiles(this);
        }

    }
}
