using System;

namespace GarbeRio.Extraordinaries.Server {
    /// <summary>
    /// What each side of a match knows of a player when the match starts.
    /// </summary>
    [Serializable]
    public class InitPlayerData {
        public string name;
        public int heroClass;
        public int deckSize;
        public int level;
        public int rating;
        public int rank;
        public int ratingChangeIfWon;
        public int ratingChangeIfLost;
        public int rankChangeIfWon;
        public int rankChangeIfLost;

        public InitPlayerData() { }
    }
}
