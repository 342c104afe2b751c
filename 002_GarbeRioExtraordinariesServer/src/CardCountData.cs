using System;

namespace GarbeRio.Extraordinaries.Server {
    /// <summary>
    /// How many copies of one card class a collection or a deck holds.
    /// </summary>
    [Serializable]
    public class CardCountData {
        public int cardClass;
        public int count;

        public CardCountData() { }
        public CardCountData(int cardClass, int count) {
            this.cardClass = cardClass;
            this.count = count;
        }
    }
}
