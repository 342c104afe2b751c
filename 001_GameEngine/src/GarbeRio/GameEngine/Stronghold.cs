/*
 * A board location whose effects reach only the creature standing on it: node stat changes from
 * dynamic effects and from abilities are both dropped.
 */
namespace GarbeRio.GameEngine
{
    using System.Collections.Generic;
    
    public class Stronghold : Node
    {
        public Stronghold(NodeStats data, List<PlayerEffect> playerEffects) : base(data, playerEffects) { }

        public Stronghold(Stronghold copy) : base(copy) { }

        public Stronghold(Stronghold copy, Game game, bool AI_copy) : base(copy, game, AI_copy) { }

        protected override void ApplyEffect(NodeEffect ne)
        {
            // Works on a copy, so the effect kept in dynNodeEffects keeps its node part.
            NodeEffect neStrongholdCopy = new NodeEffect(ne);
            neStrongholdCopy.nodeEffect = null;
			//Only allow creature effects to be applied to the node
            base.ApplyEffect(neStrongholdCopy);
        }

        /// <summary>
        /// Empty: ability effects neither change the stats nor set NeedsUpdate.
        /// </summary>
        public override void ApplyAbilityEffect(NodeEffect ne) {
        }
    }
}
