using System;
using System.Collections.Generic;

namespace GarbeRio.Extraordinaries.Server {
    /// <summary>
    /// A player's deck: its hero and its cards by class and count.
    /// </summary>
    [Serializable]
    public class DeckData {
        public int id;
        public string name;
        public int heroId;
        public List<CardCountData> cards = new List<CardCountData>();

        public DeckData() { }
    }
}
