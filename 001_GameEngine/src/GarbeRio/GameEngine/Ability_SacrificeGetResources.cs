/*
 * Grants resources equal to twice the resource cost of the sacrificed card: a cost of 3 gives 6.
 * pEffect is replaced by that change with the sacrifice as its source, so chosenSacrifice must be
 * set before activation.
 */
namespace GarbeRio.GameEngine
{
    public class Ability_SacrificeGetResources : Ability
    {
        public Ability_SacrificeGetResources(Card owner) : base(owner) { }
        public Ability_SacrificeGetResources(Ability_SacrificeGetResources c) : base(c) { }

        public override bool ActivatePlayerAbility()
        {
            PlayerEffect ppEffect = Customization.CreateResourceChange(chosenSacrifice.ResourceCost * 2);
            pEffect = ppEffect;
            // The as cast leaves the source null when the sacrifice is not a Creature.
            pEffect.source = chosenSacrifice as Creature;
            return base.ActivatePlayerAbility();
        }

        public override object Clone()
        {
            return new Ability_SacrificeGetResources(this);
        }
    }
}
