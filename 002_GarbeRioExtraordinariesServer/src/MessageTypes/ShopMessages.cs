/*
 * Defines the serializable shop data sent between client and server: plain product records, client
 * requests derived from ToServerMessage, and replies derived from ReplyMessage. Requests are built
 * with the session id, which their second constructor passes to the base class. Most requests
 * carry at most one key naming what to buy, sell or convert. Each type also declares an empty
 * parameterless constructor. For the requests this constructor is required, because declaring the
 * session-id constructor removes the implicit one.
 */
using System;
using System.Collections.Generic;
using GarbeRio.GenericServer;
using GarbeRio.Extraordinaries.Server;

namespace Extraordinaries.MessageTypes {
    // Products

    [Serializable]
    public class BoosterProduct {
        /// <summary>
        /// Booster and deck products are keyed by a string productID, the same kind of key that
        /// PurchaseBoosterMessage and PurchaseDeckMessage send. Influence products also carry one.
        /// </summary>
        public string productID;
        public string name;
        public string alliance;
        public int price;
        public int common;
        public int uncommon;
        public int rare;

        public BoosterProduct() { }
    }

    [Serializable]
    public class CardProduct {
        /// <summary>
        /// Card products are keyed by cardClass and playset products by cabal, matching the int
        /// fields of PurchaseCardMessage and PurchasePlaysetMessage.
        /// </summary>
        public int cardClass;
        public int price;

        public CardProduct() { }
    }

    [Serializable]
    public class DeckProduct {
        public string productID;
        public int productIDKey;
        public int descriptionKey;
        public int hero;
        public int price;
        public List<int> cards;

        public DeckProduct() { }
    }

    [Serializable]
    public class PlaysetProduct {
        public int cabal;
        public int price;

        public PlaysetProduct() { }
    }

    [Serializable]
    public class InfluenceProduct {
        public string productID;
        public int amount;
        public int bonus;
        public string color;

        public InfluenceProduct() { }
    }

    [Serializable]
    public class CardData {
        /// <summary>
        /// Wraps a single cardClass. PurchaseBoosterReply lists its cards in this form.
        /// </summary>
        public int cardClass;

        public CardData() { }
    }

    // Client messages

    [Serializable]
    public class GetInfluenceMessage : ToServerMessage {
        public GetInfluenceMessage() { }
        public GetInfluenceMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetBoosterProductsMessage : ToServerMessage {
        public GetBoosterProductsMessage() { }
        public GetBoosterProductsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class PurchaseBoosterMessage : ToServerMessage {
        public string productID;

        public PurchaseBoosterMessage() { }
        public PurchaseBoosterMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class ChooseBoosterMessage : ToServerMessage {
        /// <summary>
        /// Unlike PurchaseBoosterMessage, this request names no product, so only the session id
        /// identifies what it concerns.
        /// </summary>
        public ChooseBoosterMessage() { }
        public ChooseBoosterMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetCardProductsMessage : ToServerMessage {
        public GetCardProductsMessage() { }
        public GetCardProductsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class PurchaseCardMessage : ToServerMessage {
        public int cardClass;

        public PurchaseCardMessage() { }
        public PurchaseCardMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetVendorPricesMessage : ToServerMessage {
        public GetVendorPricesMessage() { }
        public GetVendorPricesMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class SellCardToVendorMessage : ToServerMessage {
        /// <summary>
        /// Selling and converting each name one card by cardClass, and neither message carries a
        /// count.
        /// </summary>
        public int cardClass;

        public SellCardToVendorMessage() { }
        public SellCardToVendorMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class ConvertToEliteMessage : ToServerMessage {
        public int cardClass;

        public ConvertToEliteMessage() { }
        public ConvertToEliteMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class ChooseTutorialEliteMessage : ToServerMessage {
        public int cardClass;

        public ChooseTutorialEliteMessage() { }
        public ChooseTutorialEliteMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetDeckProductsMessage : ToServerMessage {
        public GetDeckProductsMessage() { }
        public GetDeckProductsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class PurchaseDeckMessage : ToServerMessage {
        public string productID;

        public PurchaseDeckMessage() { }
        public PurchaseDeckMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetPlaysetProductsMessage : ToServerMessage {
        public GetPlaysetProductsMessage() { }
        public GetPlaysetProductsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class PurchasePlaysetMessage : ToServerMessage {
        public int cabal;

        public PurchasePlaysetMessage() { }
        public PurchasePlaysetMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetInfluenceProductsMessage : ToServerMessage {
        public GetInfluenceProductsMessage() { }
        public GetInfluenceProductsMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GetWebStoreURLMessage : ToServerMessage {
        /// <summary>
        /// The request's parameters are a free list of strings, and the reply brings back a single
        /// url string.
        /// </summary>
        public List<string> parameters;

        public GetWebStoreURLMessage() { }
        public GetWebStoreURLMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class GiveVideoRewardMessage : ToServerMessage {
        public GiveVideoRewardMessage() { }
        public GiveVideoRewardMessage(int sessionIdP) : base(sessionIdP) { }
    }

    [Serializable]
    public class RedeemVoucherMessage : ToServerMessage {
        /// <summary>
        /// The redeem flag travels beside the code. The reply gives back only a description string,
        /// with no influence or cards.
        /// </summary>
        public bool redeem;
        public string code;

        public RedeemVoucherMessage() { }
        public RedeemVoucherMessage(int sessionIdP) : base(sessionIdP) { }
    }

    // Server replies

    [Serializable]
    public class GetInfluenceReply : ReplyMessage {
        /// <summary>
        /// The same int balance that the purchase replies return as newInfluence.
        /// </summary>
        public int influence;

        public GetInfluenceReply() { }
    }

    [Serializable]
    public class GetBoosterProductsReply : ReplyMessage {
        /// <summary>
        /// Booster, card and influence products come back as arrays, while deck and playset
        /// products come back as lists. Code that reads them must use Length or Count to match.
        /// </summary>
        public BoosterProduct[] products;

        public GetBoosterProductsReply() { }
    }

    [Serializable]
    public class PurchaseBoosterReply : ReplyMessage {
        public CardData[] cards;
        /// <summary>
        /// Returns both the cards and the influence balance after the purchase.
        /// </summary>
        public int newInfluence;

        public PurchaseBoosterReply() { }
    }

    [Serializable]
    public class GetCardProductsReply : ReplyMessage {
        public CardProduct[] products;

        public GetCardProductsReply() { }
    }

    [Serializable]
    public class PurchaseReply : ReplyMessage {
        /// <summary>
        /// Carries only the influence after a purchase, not what was bought, so the client has to
        /// know from its own request what it bought.
        /// </summary>
        public int newInfluence;

        public PurchaseReply() { }
    }

    [Serializable]
    public class GetVendorPricesReply : ReplyMessage {
        public VendorPrices prices;

        public GetVendorPricesReply() { }
    }

    [Serializable]
    public class GetDeckProductsReply : ReplyMessage {
        public List<DeckProduct> products;

        public GetDeckProductsReply() { }
    }

    [Serializable]
    public class GetPlaysetProductsReply : ReplyMessage {
        public List<PlaysetProduct> products;

        public GetPlaysetProductsReply() { }
    }

    [Serializable]
    public class GetInfluenceProductsReply : ReplyMessage {
        public InfluenceProduct[] products;

        public GetInfluenceProductsReply() { }
    }

    [Serializable]
    public class GetWebStoreURLReply : ReplyMessage {
        public string url;

        public GetWebStoreURLReply() { }
    }

    [Serializable]
    public class GiveVideoRewardReply : ReplyMessage {
        public int reward;

        public GiveVideoRewardReply() { }
    }

    [Serializable]
    public class RedeemVoucherReply : ReplyMessage {
        public string description;

        public RedeemVoucherReply() { }
    }
}
