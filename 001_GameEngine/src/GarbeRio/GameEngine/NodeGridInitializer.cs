/*
 * Builds a NodeGrid from a layout string of two-character tokens. Each token is a type letter
 * followed by a digit. Nodes are placed left to right, five per row, then onto the next row, so
 * token order fixes each node's position. Resource, stronghold and deploy nodes get a list of
 * resource-change effects; normal and out-of-game nodes get none.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public static class NodeGridInitializer
    {

        public static bool InitFromString( NodeGrid grid, string boardLayout )
        {
            // Strings are immutable and Remove returns a new string anyway, so the caller's layout
            // is never changed.
            string board = string.Copy( boardLayout );

            int x = 0;
            int y = 0;

            // A trailing single character is ignored, because a full token needs two.
            while( board.Length >= 2 )
            {

                char c = board[0];
                // Only the second character is parsed. A non-digit, such as a minus sign, makes
                // int.Parse throw.
                int val = int.Parse( board[1].ToString() );

                board = board.Remove( 0, 2 );

                Node n = null;
                NodeStats nStats = new NodeStats();
                nStats.canTarget = true;
                nStats.controlledBy = Node.NodeOwner.NEUTRAL;
                nStats.deployableForOwner = false;
                nStats.deployableForP1 = false;
                nStats.deployableForP2 = false;
                nStats.inactive = false;
                nStats.outOfGame = false;
                List<PlayerEffect> peffect = new List<PlayerEffect>();
                // Every effect list starts with this entry. N and E nodes pass null instead, so it
                // only reaches R, S and D nodes.
                peffect.Add( Customization.CreateResourceChange( 0, 1 ) );
                switch( c )
                {
                case 'N':
                    nStats.type = NodeStats.NODE_TYPE.NORMAL;
                    n = new Node( nStats, null );
                    break;
                case 'R':
                    if( val == -1 ) return false; // Invalid resourceType for R node
                    peffect.Add( Customization.CreateResourceChange( val, 0 ) );
                    // For an R digit other than 1 or 2, type keeps whatever default NodeStats
                    // gives, but the node is still created.
                    if( val == 1 ) nStats.type = NodeStats.NODE_TYPE.RESOURCE_1;
                    if( val == 2 ) nStats.type = NodeStats.NODE_TYPE.RESOURCE_2;
                    n = new Node( nStats, peffect );
                    break;
                case 'S':
                    if( val == 1 )
                    {
                        nStats.controlledBy = Node.NodeOwner.P1;
                        nStats.deployableForP1 = true;
                    }
                    else if( val == 2 )
                    {
                        nStats.controlledBy = Node.NodeOwner.P2;
                        nStats.deployableForP2 = true;
                    }
                    else throw new System.NotSupportedException( "Stronghold has no owner" );
                    nStats.deployableForOwner = true;
                    nStats.canTarget = false;
                    nStats.type = NodeStats.NODE_TYPE.STRONGHOLD;
                    peffect.Add( Customization.CreateResourceChange( 2, 0 ) );
                    n = new Stronghold( nStats, peffect );
                    break;
                case 'C':
                    if( val == -1 ) return false; // invalid card in a card node
                    // Any C token throws here, so a layout containing one cannot be loaded.
                    throw new System.NotImplementedException( "Card nodes not implemented." );
                case 'D':
                    nStats.deployableForOwner = true;
                    nStats.type = NodeStats.NODE_TYPE.DEPLOY;
                    n = new Node( nStats, peffect );
                    break;
                case 'E':
                    nStats.outOfGame = true;
                    n = new Node( nStats, null );
                    break;
                // An unknown letter leaves n null. That null is still passed to SetNode, and the
                // position advances.
                default:
                    break;
                }

                grid.SetNode( x, y, n );

                x++;
                // Example: tokens 0 to 4 fill (0,0) to (4,0), and token 5 goes to (0,1).
                if( x >= 5 )
                {
                    y++;
                    x = 0;
                }

            }

            // Returns true whenever the loop ends without an early false or a throw, however many
            // tokens were read.
            return true;
        }
    }

}
