/*
 * Nodes sit in a width-by-height array indexed [column, row]. Layouts are kept in a static table
 * shared by every grid, and SetLayouts must run before any layout getter. Node lists and adjacency
 * skip cells that Customization.IsNodeInGame rejects, while the card queries walk every cell, so
 * every cell must hold a node. AI copies are built in two steps: the copy constructor sizes an
 * empty array, then CopyGridNodesFrom fills it.
 */
namespace GarbeRio.GameEngine
{
	using System.Collections.Generic;
	using System;
    
    public class NodeGrid
    {
        public bool AI_COPY = false;

        /// <summary>
        /// First index is the column (x, below width), second is the row (y, below height).
        /// </summary>
        private Node[,] grid;
        
		private int width;
        private int height;

        /// <summary>
        /// Static, so SetLayouts replaces the layouts for every grid.
        /// </summary>
        private static Dictionary<int, string> layouts;

        private NodeGrid() { }

        public NodeGrid(int aWidth, int aHeight)
        {
            width = aWidth;
            height = aHeight;
            grid = new Node[width, height];
        }

        /// <summary>
        /// Copies only the dimensions. The cells stay null until CopyGridNodesFrom runs.
        /// </summary>
        public NodeGrid(NodeGrid copy, bool AI_copy)
        {
            this.AI_COPY = AI_copy;
            width = copy.width;
            height = copy.height;
            grid = new Node[width, height];
        }

        /// <summary>
        /// The loop names are swapped, but [y, x] with y below width still matches the array's
        /// [width, height] shape. Every source cell must be non-null. Strongholds are copied as
        /// Stronghold so their ApplyEffect override still holds. All nodes are built first, so each
        /// new creature gets its new node, and assigning it goes through the Card setter and its
        /// events.
        /// </summary>
        public void CopyGridNodesFrom(NodeGrid copy, Game copyGame)
        {
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    if (copy.grid[y, x] is Stronghold)
                    {
                        grid[y, x] = new Stronghold(copy.grid[y, x] as Stronghold, copyGame, true);
                    }
                    else
                    {
                        grid[y, x] = new Node(copy.grid[y, x], copyGame, true);
                    }
                }
            }

            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    Creature creatureToCopy = copy.grid[y, x].Card;
                    if (creatureToCopy != null)
                    {
                        grid[y, x].Card = new Creature(creatureToCopy, grid[y, x], copyGame, true);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the dictionary, so later changes to the caller's dictionary do not reach the
        /// grid.
        /// </summary>
        public static void SetLayouts(Dictionary<int, string> aLayouts) { layouts = new Dictionary<int, string>(aLayouts); }
        public static int GetLayoutCount() 
        {
            if (layouts == null)
            {
                throw new Exception("No Layouts");
            }

            return layouts.Count;
        }

        /// <summary>
        /// An unknown id throws from the dictionary lookup.
        /// </summary>
        public static string GetLayout(int id) 
        {
            if (layouts == null)
            {
                throw new Exception("No Layouts");
            }

            return layouts[id];
        }

        /// <summary>
        /// Values are copied to an array and one is picked by a uniform index from 0 to Count - 1.
        /// </summary>
        public static string GetRandomLayout()
        {
            if (layouts == null || layouts.Count < 1)
            {
                throw new Exception("No layouts");
            }

            Random rand = new Random();
            string[] layoutCopy = new string[layouts.Count];
            layouts.Values.CopyTo(layoutCopy, 0);
            int randomIndex = rand.Next(0, layouts.Count);
            return layoutCopy[randomIndex];
        }

        public Node[,] Nodes
        {
            get { return grid; }
        }

        /// <summary>
        /// The capacity of 25 only sizes the list up front. It does not limit how many nodes it
        /// holds.
        /// </summary>
        public List<Node> GetAllNodes()
        {
            List<Node> nodeRefs = new List<Node>(25);
            foreach (Node node in grid)
            {
                if (Customization.IsNodeInGame(node))
                {
                    nodeRefs.Add(node);
                }
            }

            return nodeRefs;
        }

        /// <summary>
        /// The condition only ever sees nodes that are in the game.
        /// </summary>
        public List<Node> GetAllNodesWithCondition(Predicate<Node> condition)
        {
            List<Node> nodeRefs = new List<Node>(8);
            foreach (Node node in GetAllNodes())
            {
                if (condition(node))
                {
                    nodeRefs.Add(node);
                }
            }

            return nodeRefs;
        }

        /// <summary>
        /// Grid (Manhattan) distance. For example, (1,2) and (3,1) give |1-3| + |2-1| = 3. A node
        /// not in the grid takes the index (-1,-1).
        /// </summary>
        public int GetDistanceBetweenNodes(Node n1, Node n2)
        {
            KeyValuePair<int, int> n1Index = this.GetIndexFromReference(n1);
            KeyValuePair<int, int> n2Index = this.GetIndexFromReference(n2);

            int xDist = n1Index.Key - n2Index.Key;
            int yDist = n1Index.Value - n2Index.Value;

            xDist = Math.Abs(xDist);
            yDist = Math.Abs(yDist);

            return xDist + yDist;
        }

        /// <summary>
        /// Breadth-first search using the shared Node.visited flags, which are cleared across the
        /// whole array first, so every cell must be non-null. The target counts as found as soon as
        /// it is adjacent, even if isPassable would reject it. Passability is always judged for the
        /// starting node's owner.
        /// </summary>
        public bool AreNodesConnected(Node n1, Node n2, Func<Node, Node.NodeOwner, bool> isPassable)
        {
            if (n1 == n2)
            {
                return true;
            }

            //reset visits
            foreach (Node n in this.grid)
            {
                n.visited = false;
            }

            List<Node> visitList = new List<Node>();

            visitList.Add(n1);
            while (visitList.Count > 0)
            {
                Node connectedNode = visitList[0];
                // A node is marked visited when it is taken from the front of the queue, not when
                // it is added.
                connectedNode.visited = true;
                List<Node> adjacentNodes = this.AdjacentNodesTo(connectedNode);
                foreach (Node node in adjacentNodes)
                {
                    //If we found a node that matches then the original nodes are connected
                    if (node == n2)
                    {
                        return true;
                    }

                    //Only add nodes to our check queue if they haven't been visited and are 
                    //passable for the original node's owner.
                    if (!node.visited && isPassable(node, Customization.NodeOwner(n1)))
                    {
                        visitList.Add(node);
                    }
                }
                visitList.RemoveAt(0);
            }

            return false;
        }

        /// <summary>
        /// Returns the first match in column-major order, or null when no card has the id.
        /// </summary>
        public Card GetCardWithID(int id)
        {
            foreach (Node node in this.grid)
            {
                if (node.Card != null && node.Card.CardID == id)
                {
                    return node.Card;
                }
            }

            return null;
        }

        /// <summary>
        /// Neighbours come in the order left, right, up, down. With includeNulls, exactly four
        /// entries come back, and null marks a missing or out-of-game side while keeping each
        /// position's direction. A node not in the grid yields an empty list.
        /// </summary>
        public List<Node> AdjacentNodesTo(Node node, bool includeNulls = false)
        {
            List<Node> adjacentNodes = new List<Node>(4);

            KeyValuePair<int, int> nodeIndex = this.GetIndexFromReference(node);
            int x = nodeIndex.Key;
            int y = nodeIndex.Value;

            if (x == -1)
            {
                return adjacentNodes;
            }

            if (x - 1 >= 0 && Customization.IsNodeInGame(grid[x - 1, y]))
            {
                adjacentNodes.Add(grid[x - 1, y]);
            }
            else if (includeNulls)
            {
                adjacentNodes.Add(null);
            }

            if (x + 1 < width && Customization.IsNodeInGame(grid[x + 1, y]))
            {
                adjacentNodes.Add(grid[x + 1, y]);
            }
            else if (includeNulls)
            {
                adjacentNodes.Add(null);
            }

            if (y - 1 >= 0 && Customization.IsNodeInGame(grid[x, y - 1]))
            {
                adjacentNodes.Add(grid[x, y - 1]);
            }
            else if (includeNulls)
            {
                adjacentNodes.Add(null);
            }

            if (y + 1 < height && Customization.IsNodeInGame(grid[x, y + 1]))
            {
                adjacentNodes.Add(grid[x, y + 1]);
            }
            else if (includeNulls)
            {
                adjacentNodes.Add(null);
            }

            return adjacentNodes;
        }

        /// <summary>
        /// The node gets its back-reference before it is stored.
        /// </summary>
        public void SetNode(int column, int row, Node node)
        {
            node.Grid = this;
            grid[column, row] = node;
        }

        public Node GetNode(int column, int row)
        {
            return grid[column, row];
        }

        /// <summary>
        /// Gets the total number of creatures deployed for the passed in player.
        /// </summary>
        public int NumberOfCardsForPlayer(Player.PLAYER_ID playerID)
        {
            return NumberOfCardsWithCondition(card => card.Owner == playerID);
        }

        /// <summary>
        /// Gets the total number of creatures deployed belonging to the faction and player passed in.
        /// </summary>
        public int NumberOfCardsOfFaction(GameConstants.Faction faction, Player.PLAYER_ID owner)
        {
            return NumberOfCardsWithCondition(card => card.Owner == owner && card.Faction == faction);
        }

        /// <summary>
        /// Gets the total number of cards that match the passed in condition.
        /// </summary>
        public int NumberOfCardsWithCondition(Predicate<Card> condition)
        {
            int totalNumOfCards = 0;
            // Walks the raw array without the IsNodeInGame filter, so cards on every cell are
            // counted.
            foreach (Node n in grid)
            {
                if (n.Card != null && condition(n.Card))
                {
                    totalNumOfCards += 1;
                }
            }

            return totalNumOfCards;
        }

        public List<Creature> GetAllCreaturesWithCondition(Predicate<Creature> condition)
        {
            List<Creature> cards = new List<Creature>(8);
            foreach (Node n in grid)
            {
                if (n.Card != null && condition(n.Card))
                {
                    cards.Add(n.Card);
                }
            }
            return cards;
        }

        /// <summary>
        /// Gets all of the cards that are deployed on the node grid.
        /// </summary>
        public List<Creature> GetAllCreatures()
        {
            List<Creature> cards = new List<Creature>(16);
            foreach (Node n in grid)
            {
                if (n.Card != null)
                {
                    cards.Add(n.Card);
                }
            }
            return cards;
        }

        /// <summary>
        /// Gets a list of all the cards belonging to the passed in player that 
        /// are deployed on the node grid.
        /// </summary>
        public List<Creature> GetCreaturesForPlayer(Player.PLAYER_ID playerID)
        {
            List<Creature> cards = new List<Creature>(25);
            foreach (Node n in grid)
            {
                if (n.Card != null && n.Card.Owner == playerID)
                {
                    cards.Add(n.Card);
                }
            }

            return cards;
        }
        
        /// <summary>
        /// This will cause every card located on the node grid to respond to
        /// the trigger.
        /// </summary>
        public void RelayTriggerToAllCards(GameConstants.Trigger trigger)
        {
            foreach (Node n in grid)
            {
                if (n.Card != null)
                {
                    n.Card.Trigger(trigger);
                }
            }
        }

        /// <summary>
        /// Takes in a node and returns it's 2d index from the 
        /// node grid.
        /// </summary>
        /// <param name="node">The reference to the node you want the location of</param>
        public KeyValuePair<int, int> GetIndexFromReference(Node node)
        {
            int x, y;
            GetIndexFromReference(node, out x, out y);
            return new KeyValuePair<int, int>(x, y);
        }

        /// <summary>
        /// Node does not override Equals, so the match is by reference. The outputs stay -1 when
        /// the node is absent.
        /// </summary>
        public void GetIndexFromReference(Node node, out int x, out int y)
        {
            x = -1;
            y = -1;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (grid[i, j].Equals(node))
                    {
                        x = i;
                        y = j;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The score is three times the player's resources, so 4 resources score 12.
        /// </summary>
        public int GetNodeGridScoreForPlayer(Player player)
        {
            List<Node> nodes = this.GetAllNodes();
            int resources = this.GetResourcesForPlayer(player.PlayerID, nodes);
            return resources * 3;
        }

        public int GetResourcesForPlayer(Player.PLAYER_ID playerID)
        {
            return GetResourcesForPlayer(playerID, null);
        }

        /// <summary>
        /// A null list means all in-game nodes.
        /// </summary>
        public int GetResourcesForPlayer(Player.PLAYER_ID playerID, List<Node> nodes)
        {
            if (nodes == null)
            {
                nodes = this.GetAllNodes();
            }

            int resources = 0;
            foreach (Node node in nodes)
            {
                resources += node.GetResourceForPlayer(playerID);
            }

            return resources;
        }

        /// <summary>
        /// Cells print row by row. A card needs a DebugName of at least five characters. An empty
        /// cell shows its deploy side, with P1 checked before P2, then the out-of-game mark, then
        /// 0.
        /// </summary>
        public override string ToString()
        {
            string output = string.Empty;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (grid[x, y].Card != null)
                    {
                        output += grid[x, y].Card.DebugName.Substring(0, 5) + "  ";
                    }
                    else if (grid[x, y].GetActiveStats().deployableForP1 == true)
                    {
                        output += "\t\t1\t\t";
                    }
                    else if (grid[x, y].GetActiveStats().deployableForP2 == true)
                    {
                        output += "\t\t2\t\t";
                    }
                    else if (grid[x, y].GetActiveStats().outOfGame == true)
                    {
                        output += "\t\t_\t\t";
                    }
                    else
                    {
                        output += "\t\t0\t\t";
                    }
                }
                output += "\n";
            }
            return output;
        }
    }
}
