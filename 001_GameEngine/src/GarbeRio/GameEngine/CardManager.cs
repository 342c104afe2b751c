/*
 * Builds a static registry of card definitions from an XML data file and from a "CardTexts" JSON
 * resource, then serves reference cards, fresh copies and filtered lists to the game. Initialize
 * clears every table and reads the XML three times. The first pass creates cards, creatures,
 * spells, heroes, abilities, effects and maps by id. The second links abilities to effects, node
 * effects to creature effects, creatures to node effects and cards to passive abilities. The third
 * copies the shared card data onto each creature, spell or hero, after which they are gathered
 * into cardTable and elite clones are added. Most queries throw until Initialize has run, and all
 * state is static and shared.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.Json;

namespace GarbeRio.GameEngine {
	/// <summary>
	/// Static-only registry: every member is static and the private constructor prevents instances.
	/// </summary>
	public class CardManager {
		private CardManager() { }

		/// <summary>
		/// Final lookup by card class: merged creatures, spells and heroes plus elite clones.
		/// GetReferenceCard, GetCardsByRarity and GetCardsByFaction hand out these shared instances
		/// directly, while GetCopyOfCard and GetCardsMatching clone them.
		/// </summary>
		private static Dictionary<int, Card> cardTable = new Dictionary<int, Card>();

		/// <summary>
		/// Holds the shared fields read from card elements, keyed by idCard. ReadCard builds each
		/// entry as a Spell, used only to carry those fields. Elite entries are removed in the
		/// third pass, and the rest keep the loyalty costs as read, which ResetLoyaltyCosts relies
		/// on.
		/// </summary>
		private static Dictionary<int, Card> cards = new Dictionary<int, Card>();
		/// <summary>
		/// The three tables below are keyed by the Card_idCard value of each element, so one card
		/// class must appear in only one of them, or GatherResultsToCardTable throws on the
		/// duplicate key.
		/// </summary>
		private static Dictionary<int, Creature> creatures = new Dictionary<int, Creature>();
		private static Dictionary<int, Hero> heros = new Dictionary<int, Hero>();
		private static Dictionary<int, Spell> spells = new Dictionary<int, Spell>();

		/// <summary>
		/// Keyed by their own XML ids (idAbility, idCreatureEffect, idPlayerEffect, idNodeEffect).
		/// The second pass looks these ids up to wire objects together.
		/// </summary>
		private static Dictionary<int, Ability> abilities = new Dictionary<int, Ability>();
		private static Dictionary<int, CreatureEffect> creatureEffects = new Dictionary<int, CreatureEffect>();
		private static Dictionary<int, PlayerEffect> playerEffects = new Dictionary<int, PlayerEffect>();
		private static Dictionary<int, NodeEffect> nodeEffects = new Dictionary<int, NodeEffect>();

		/// <summary>
		/// Map id to the raw Definition string, passed on unparsed to NodeGrid.SetLayouts.
		/// </summary>
		private static Dictionary<int, string> maps = new Dictionary<int, string>();

		/// <summary>
		/// Both directions are filled together by ReadCard from EliteVersionOf_idCard. Because Add
		/// is used, a normal class can have only one elite version.
		/// </summary>
		private static Dictionary<int, int> eliteToNormal = new Dictionary<int, int>();
		private static Dictionary<int, int> normalToElite = new Dictionary<int, int>();

		// Card text data from Json
		private static Dictionary<int, JsonCard> cardTexts = new Dictionary<int, JsonCard>();

		/// <summary>
		/// It is set before any reading starts, so IsElite and EliteVersionOf already work during
		/// loading. A load that throws part way leaves it true, with the tables only partly filled.
		/// </summary>
		private static bool initialized = false;

		// Properties

		public static Dictionary<int, Hero> Heroes { get { return heros; } }

		#region JsonCards stuff
		/// <summary>
		/// One entry of the CardTexts JSON list. The members are public fields, not properties,
		/// which is why ReadAbilityJson turns on IncludeFields. card holds the normal (non-elite)
		/// card class used as the key.
		/// </summary>
		public class JsonCard {
			public string name_for_debug_only;
			public int card;
			public List<JsonAbility> ability;
			public JsonFlavor flavor;
		}

		/// <summary>
		/// Text for one ability of a card. These strings are stored as read and are not interpreted
		/// anywhere in this class.
		/// </summary>
		public class JsonAbility {
			public string description_for_debug_only; // For debugging only

			public string type; // Values [Instant, Persistent, Passive]
			public string effect;
			public string persistentEffectHeader;
			public string persistentEffect; 
			public string passiveEffectHeader; // "Rallying Cry" etc.
			public string passiveEffectDescription;
			public bool isBuff;

			public string condition;
			public string cost;
		}

		/// <summary>
		/// Flavor text and its attribution for a card, taken as is from the JSON.
		/// </summary>
		public class JsonFlavor {
			public string text;
			public string quote_by;
		}
		#endregion

		/// <summary>
		/// withLoyalty: null or true keeps the loyalty costs from the XML, and false zeroes them.
		/// When already initialized, the call returns at once unless forceReload is set, in which
		/// case everything is rebuilt from scratch.
		/// </summary>
		public static void Initialize(string xmlFile, bool? withLoyalty, bool forceReload=false)
		{
			if (initialized && !forceReload)
				return;

			initialized = true;

			// Clearing is required on reload because every reader uses Dictionary.Add, which would
			// throw on ids that are already present.
			cards.Clear();
			creatures.Clear();
			heros.Clear();
			spells.Clear();
			abilities.Clear();
			creatureEffects.Clear();
			nodeEffects.Clear();
			playerEffects.Clear();
			maps.Clear();
			cardTable.Clear();
			eliteToNormal.Clear();
			normalToElite.Clear();
			cardTexts.Clear();

			// XML has to come first. The JSON texts are stored by card id only and do not depend
			// on the XML tables, but the loyalty step below changes cardTable, which exists only
			// after the XML pass.
			ReadCardsFromXML(xmlFile);
			ReadAbilityJson();

			// Only an explicit false strips the costs, so a null value leaves them as they are.
			if (withLoyalty != null && !withLoyalty.Value)
				RemoveLoyaltyCosts();
		}

		/// <summary>
		/// Always throws. Callers use it in the form "if (!initialized) NotInitializedError();".
		/// </summary>
		private static void NotInitializedError() {
			throw new Exception("CardManager not initialized.");
		}

		/// <summary>
		/// Changes only the cardTable instances. The cards table keeps the values read from XML, so
		/// ResetLoyaltyCosts can restore them later.
		/// </summary>
		public static void RemoveLoyaltyCosts() {
			foreach (var c in cardTable)
				c.Value.LoyaltyCost = 0;
		}

		/// <summary>
		/// Restores each cost from the cards table. An elite card looks up its normal class and
		/// takes that cost minus one; for example, a normal cost of 3 gives the elite 2. A card
		/// with no match in the cards table keeps its current cost.
		/// </summary>
		public static void ResetLoyaltyCosts() {
			foreach (var c in cardTable) {
				int cardClass = c.Value.IsElite ? NormalVersionOf(c.Value.CardClass) : c.Value.CardClass;
				// This is a linear search over all card carriers for each cardTable entry. Elite
				// carriers were already removed, so only normal classes can match.
				Card nc = cards.Values.FirstOrDefault(card => card.CardClass == cardClass);
				if (nc != null)
					c.Value.LoyaltyCost = c.Value.IsElite ? nc.LoyaltyCost-1 : nc.LoyaltyCost;
			}
		}

		/// <summary>
		/// The order of the passes matters. Linking in the second pass needs every object from the
		/// first pass to exist, whatever the element order in the file. The third pass must run
		/// after card_has_passiveability has attached passive abilities, so CopyAbilitiesFrom
		/// carries them over. Elite cloning needs the full cardTable.
		/// </summary>
		private static void ReadCardsFromXML(string xmlFile) {
			// Note: The order of the reads are important
			ReadClasses(xmlFile, true);
			ReadClasses(xmlFile, false);
			CombineCardSubclasses(xmlFile);

			// Combine to cardTable
			GatherResultsToCardTable();

			// Elite versions
			CreateEliteVersions();
		}

		/// <summary>
		/// Each Read* helper goes through the current element's child tags via
		/// reader.Read(tagName). Tag names not listed here are skipped. The relation tags are
		/// handled only in the second phase, and card and maps only in the first.
		/// </summary>
		private static void ReadClasses(string xmlFile, bool firstPhase) {
			// Read the classes in the first phase, read relations to classes in the second phase
			TinyXmlReader reader = new TinyXmlReader(xmlFile);
			while (reader.Read()) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("card")) {
					if (firstPhase)
						ReadCard(reader);

				} else if (reader.tagName.Equals("creature")) {
					if (firstPhase)
						ReadCreature(reader);
					else
						ReadCreatureConnections(reader);

				} else if (reader.tagName.Equals("spell")) {
					if (firstPhase)
						ReadSpell(reader);
					else
						ReadSpellConnections(reader);

				} else if (reader.tagName.Equals("hero")) {
					if (firstPhase)
						ReadHero(reader);
					else
						ReadHeroConnections(reader);

				} else if (reader.tagName.Equals("ability")) {
					if (firstPhase)
						ReadAbility(reader);
					else
						ReadAbilityConnections(reader);

				} else if (reader.tagName.Equals("creatureeffect")) {
					if (firstPhase)
						ReadCreatureEffect(reader);
					else
						ReadCreatureEffectConnections(reader);

				} else if (reader.tagName.Equals("nodeeffect")) {
					if (firstPhase)
						ReadNodeEffect(reader);
					else
						ReadNodeEffectConnections(reader);

				} else if (reader.tagName.Equals("playereffect")) {
					if (firstPhase)
						ReadPlayerEffect(reader);
					else
						ReadPlayerEffectConnections(reader);

				} else if (reader.tagName.Equals("creature_has_nodeeffect")) {
					if (!firstPhase)
						ReadCreatureHasNodeEffectConnections(reader);

				} else if (reader.tagName.Equals("card_has_passiveability")) {
					if (!firstPhase)
						ReadCardHasPassiveAbility(reader);

				} else if (reader.tagName.Equals("maps")) {
					if (firstPhase)
						ReadMaps(reader);
				}
			}
		}

		/// <summary>
		/// The third pass reacts only to card elements, to copy shared card data onto the matching
		/// subclass object.
		/// </summary>
		private static void CombineCardSubclasses(string xmlFile) {
			TinyXmlReader reader = new TinyXmlReader(xmlFile);
			while (reader.Read()) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("card"))
					ReadCardConnections(reader);
			}
		}

		/// <summary>
		/// The non-elite keys are collected first because adding to cardTable while going through
		/// its Keys would throw. Sorting makes the order in which clones are added the same on
		/// every run.
		/// </summary>
		private static void CreateEliteVersions() {
			List<int> sortedCardClasses = new List<int>(cardTable.Count);
			foreach (int cardClass in cardTable.Keys) {
				if (!IsElite(cardClass))
					sortedCardClasses.Add(cardClass);
			}
			sortedCardClasses.Sort();

			foreach (int cardClass in sortedCardClasses) {
				// A normal class without an elite mapping makes EliteVersionOf throw. That
				// exception, or any other such as a key already present, skips that class
				// silently.
				try {
					int eliteClass = EliteVersionOf(cardClass);

					// The clone takes the normal card's data, including abilities as carried by
					// Clone. It then gets one less loyalty, the elite flag and the elite class as
					// both its current and its original class.
					Card card = (cardTable[cardClass].Clone() as Card);
					card.LoyaltyCost -= 1;
					card.IsElite = true;
					card.CardClass = eliteClass;
					card.OriginalCardClass = card.CardClass;

					cardTable.Add(EliteVersionOf(cardClass), card);
				} catch (Exception) {
					// Somehow the card does not exist - shouldn't ever happen
				}
			}
		}

		/// <summary>
		/// Add throws if the same card class was read as more than one kind. The maps are handed to
		/// NodeGrid here, once all XML data is in.
		/// </summary>
		private static void GatherResultsToCardTable() {
			foreach (KeyValuePair<int, Creature> kvp in creatures) {
				cardTable.Add(kvp.Key, kvp.Value);
			}
			foreach (KeyValuePair<int, Spell> kvp in spells) {
				cardTable.Add(kvp.Key, kvp.Value);
			}
			foreach (KeyValuePair<int, Hero> kvp in heros) {
				cardTable.Add(kvp.Key, kvp.Value);
			}

			NodeGrid.SetLayouts(maps);
		}

		/// <summary>
		/// Returns the shared instance, so changing it also changes every later copy. An unknown
		/// class throws KeyNotFoundException.
		/// </summary>
		public static Card GetReferenceCard(int cardClass) {
			if (!initialized)
				NotInitializedError();

			return cardTable[cardClass];
		}

		/// <summary>
		/// Texts are stored only under normal classes, so elite ids are mapped first. For example,
		/// an elite whose normal class is 11 reads cardTexts[11]. A missing entry gives a new
		/// JsonCard with null fields and card 0.
		/// </summary>
		public static JsonCard GetCardText(int cardClass) {
			if (!initialized)
				NotInitializedError();

			int normalVersion = NormalVersionOf(cardClass);
			if (!cardTexts.ContainsKey(normalVersion))
				// Return empty text if the card is NOT present in the Json text dictionary
				return new JsonCard();
			else
				return cardTexts[normalVersion];
		}

		/// <summary>
		/// Base of the copy overloads below: a clone of the cardTable entry, with no game or owner
		/// set.
		/// </summary>
		public static Card GetCopyOfCard(int cardClass) {
			if (!initialized)
				NotInitializedError();

			Card card = cardTable[cardClass];
			return card.Clone() as Card;
		}

		/// <summary>
		/// Sets the Game reference on the clone.
		/// </summary>
		public static Card GetCopyOfCard(Game game, int cardClass) {
			Card copy = GetCopyOfCard(cardClass);

			copy.Game = game;
			return copy;
		}

		/// <summary>
		/// Shorthand for a copy that is not an AI copy.
		/// </summary>
		public static Card GetCopyOfCard(Game game, int cardClass, int cardID, Player.PLAYER_ID playerID) {
			return GetCopyOfCard(game, cardClass, cardID, playerID, false);
		}

		/// <summary>
		/// NewOwner runs first, and then OriginalOwner is set to the same player, so a new copy
		/// starts owned by the player who created it.
		/// </summary>
		public static Card GetCopyOfCard(Game game, int cardClass, int cardID, Player.PLAYER_ID playerID, bool AI_copy) {
			Card copy = GetCopyOfCard(game, cardClass);

			copy.NewOwner(playerID);
			copy.OriginalOwner = playerID;
			copy.CardID = cardID;
			copy.AI_COPY = AI_copy;

			return copy;
		}

		/// <summary>
		/// The overloads below differ only in which filters are left null, meaning "no filter".
		/// </summary>
		public static List<Card> GetCardsByRarity(int rarity, bool includeElite) {
			return GetCardsByRarity(rarity, null, null, includeElite);
		}

		public static List<Card> GetCardsByRarity(int rarity, List<int> ignoreCards, bool includeElite) {
			return GetCardsByRarity(rarity, null, ignoreCards, includeElite);
		}

		public static List<Card> GetCardsByRarity(int rarity, List<GameConstants.Faction> ofFactions, bool includeElite) {
			return GetCardsByRarity(rarity, ofFactions, null, includeElite);
		}

		/// <summary>
		/// A rarity below zero matches every rarity. A null ofFactions matches every faction, while
		/// an empty list matches none. ignoreCards is compared with CardClass. Heroes are included,
		/// and the shared instances are returned, not clones. For example, (-1, null, null, false)
		/// returns every non-elite card.
		/// </summary>
		public static List<Card> GetCardsByRarity(int rarity, List<GameConstants.Faction> ofFactions, List<int> ignoreCards, bool includeElite) {
			if (!initialized)
				NotInitializedError();

			// This local list hides the static cards field for the rest of the method.
			List<Card> cards = new List<Card>(32);
			foreach (int cardClass in cardTable.Keys) {
				Card card = cardTable[cardClass];

				bool ofRarity = (rarity < 0 || card.Rarity == rarity);
				bool ofFaction = ofFactions != null && ofFactions.Contains(card.Faction);
				bool all = ofFactions == null;
				bool isElite = IsElite(card.CardClass);
				if (!ofRarity || (!ofFaction && !all))
					continue;

				if (!includeElite && isElite)
					continue;

				bool ignore = false;
				if (ignoreCards != null)
					ignore = ignoreCards.Exists(cardId => cardId == card.CardClass);

				if (!ignore)
					cards.Add(card);
			}

			return cards;
		}

		/// <summary>
		/// Unlike the other list queries, it returns clones, so callers can change them freely.
		/// </summary>
		public static List<Card> GetCardsMatching(Predicate<Card> pred) {
			if (!initialized)
				NotInitializedError();

			List<Card> cards = new List<Card>();
			foreach (Card c in cardTable.Values)
				if (pred(c))
					cards.Add(c.Clone() as Card);

			return cards;
		}

		/// <summary>
		/// A class counts as elite only if ReadCard found an EliteVersionOf_idCard for it. An
		/// unknown class counts as normal.
		/// </summary>
		public static bool IsElite(int cardClass) {
			if (!initialized)
				NotInitializedError();

			return eliteToNormal.ContainsKey(cardClass);
		}

		/// <summary>
		/// Elite ids return themselves. A normal class without an elite version throws
		/// KeyNotFoundException, which CreateEliteVersions relies on to skip it.
		/// </summary>
		public static int EliteVersionOf(int cardClass) {
			return IsElite(cardClass) ? cardClass : normalToElite[cardClass];
		}

		/// <summary>
		/// Non-elite ids, including unknown ones, return themselves unchanged.
		/// </summary>
		public static int NormalVersionOf(int cardClass) {
			return (!IsElite(cardClass)) ? cardClass : eliteToNormal[cardClass];
		}

		/// <summary>
		/// A new list, so callers can change the list itself without touching the table, but the
		/// Hero objects are shared.
		/// </summary>
		public static List<Hero> GetAllHeroes() {
			if (!initialized)
				NotInitializedError();

			return new List<Hero>(heros.Values);
		}

		/// <summary>
		/// Builds fixed decks from (card class, count) pairs and sets the hero class through the
		/// out parameter. For example, deck 1 uses hero 62 and holds 25 cards, starting with two of
		/// class 11. Any id not handled here throws NotImplementedException. There is no
		/// initialized check.
		/// </summary>
		public static List<Deck.CardInfo> GetDeck(int deckId , out int heroId) {
			List<Deck.CardInfo> cards =new List<Deck.CardInfo>();

			if (deckId == 1) {
				heroId = 62;
				AddCards(cards, 11, 2, 15, 2, 16, 2, 32, 2, 33, 1, 34, 3, 35, 1, 36, 2,
				         37, 1, 46, 1, 48, 1, 51, 2, 55, 1, 58, 2, 59, 1, 63, 1);
			} else if (deckId == 2) {
				heroId = 13;
				AddCards(cards, 7, 2, 9, 1, 11, 2, 12, 2, 15, 2, 16, 2, 31, 2, 32, 1, 34, 2, 36, 1, 46, 2,
						 51, 1, 55, 1, 58, 1, 59, 1, 63, 1);
			} else if (deckId == 3) {
				heroId = 50;
				AddCards(cards, 19, 3, 20, 1, 22, 1, 25, 2, 26, 1, 27, 1, 38, 1, 39, 2, 40, 2, 42, 3, 43, 1, 45, 1, 49, 2,
				         53, 2, 57, 1, 60, 1, 61, 1);
			} else if (deckId == 4) {
				heroId = 47;
				AddCards(cards, 19, 2, 22, 2, 25, 1, 26, 1, 27, 1, 38, 1, 39, 3, 40, 1, 41, 2, 42, 1, 43, 1, 44, 2, 45, 1, 49, 1,
				         52, 2, 53, 1, 57, 1, 60, 1, 61, 2);
			} else if(deckId == 99996) {
                //Test Deck culler, just Vetr and Culler cards...
                heroId = 13;
                // Read as a pair, this adds 137 entries of class 137.
                AddCards(cards, 137, 137);
            } else if (deckId == 99997) {
				//Test Deck Airhna, just Airhna and Scout cards...
				heroId = 50;
				AddCards(cards, 52, 5, 54, 5);
				
			} else if (deckId == 99998) {
				//Test Deck Borgol
				heroId = 102;
				AddCards(cards, 4, 1, 74, 1, 90, 1, 91, 1, 24, 2, 16, 3, 66, 3);
			} else if (deckId == 99999) {
				//Test Deck Ureal
				heroId = 101;
				AddCards(cards, 12, 2, 6, 2, 100, 1, 64, 2, 11, 2, 16, 3, 66, 3);
			} else
				throw new NotImplementedException("Decks 1-4 are in use, tried to get " + deckId);

			return cards;
		}

		// Initialization of decks
		private static void AddCards(List<Deck.CardInfo> cards, params int[] list) {
			// Even indexes give the card class and odd indexes give how many entries to add. A
			// count of zero or less adds nothing, and a trailing class with no count is ignored.
			// For example, (52, 5, 54, 5) adds five of 52 and then five of 54.
			int cardClass = 0;
			int amount = 0;
			for (int i = 0; i < list.Length; ++i) {
				if (i%2 == 0)
					cardClass = list[i];
				else {
					amount = list[i];
					for (int j = 0; j < amount; ++j)
						cards.Add(new Deck.CardInfo(cardClass));
				}
			}
		}

		/// <summary>
		/// Delegates to SinglePlayerDecks with no extra handling.
		/// </summary>
		public static List<Deck.CardInfo> GetSingleplayerAIDeck(int deckId, int starRating) {
			return SinglePlayerDecks.GetSingleplayerAIDeck(deckId, starRating);
		}

		/// <summary>
		/// Returns shared instances for one faction, with elite cards and heroes each filtered out
		/// unless asked for.
		/// </summary>
		public static List<Card> GetCardsByFaction(GameConstants.Faction faction, bool includeElite, bool includeHero) {
			if (!initialized)
				NotInitializedError();

			List<Card> cards = new List<Card>(32);
			foreach (int cardClass in cardTable.Keys) {
				Card card = cardTable[cardClass];
				bool ofFaction = card.Faction == faction;
				bool isElite = IsElite(card.CardClass);
				bool isHero = card is Hero;
				if (ofFaction) {
					if (!includeElite && isElite)
						continue;

					if (!includeHero && isHero)
						continue;

					cards.Add(card);
				}
			}

			return cards;
		}

		/// <summary>
		/// Reads the card texts, a JSON list of JsonCard, from the CardTexts text asset.
		/// </summary>
		private static void ReadAbilityJson() {
			// Resources.Load returns null when the asset is missing, so json.text would then
			// throw. IncludeFields is needed because System.Text.Json skips public fields by
			// default. A later entry with the same card id overwrites an earlier one.
			TextAsset json = Resources.Load("CardTexts") as TextAsset;
			JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
			foreach (JsonCard jsonCard in JsonSerializer.Deserialize<List<JsonCard>>(json.text, options))
				cardTexts[jsonCard.card] = jsonCard;
		}


		/// <summary>
		/// Stats start from Defaults(), so any attribute missing from the element keeps its
		/// default. Flags are stored as integers, where any non-zero value is true. The node effect
		/// list starts empty and is filled in the second pass by
		/// ReadCreatureHasNodeEffectConnections.
		/// </summary>
		public static void ReadCreature(TinyXmlReader reader) {
			List<NodeEffect> affectEffect = new List<NodeEffect>();
			CreatureStats origStats = new CreatureStats();
			origStats.Defaults();

			int cardClass = -1;
			string specialFeatDesc = null;
			int specialFeatKey = 0;
			int creatureId = -1;
			Creature.DEPLOYMENT_STYLE deployment = Creature.DEPLOYMENT_STYLE.NORMAL;

			// A non-numeric value makes int.Parse throw FormatException, which stops the whole
			// load.
			while (reader.Read("creature")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idCreature"))
					creatureId = int.Parse(reader.content);
				if (reader.tagName.Equals("Card_idCard"))
					cardClass = int.Parse(reader.content);
				if (reader.tagName.Equals("MovementPoints"))
					origStats.movementPoints = int.Parse(reader.content);
				else if (reader.tagName.Equals("Strength"))
					origStats.strength = int.Parse(reader.content);
				else if (reader.tagName.Equals("Stamina"))
					origStats.stamina = int.Parse(reader.content);
				else if (reader.tagName.Equals("Toughness"))
					origStats.toughness = int.Parse(reader.content);
				else if (reader.tagName.Equals("AttackBonus"))
					origStats.attackBonus = int.Parse(reader.content);
				else if (reader.tagName.Equals("DefenseBonus"))
					origStats.defenseBonus = int.Parse(reader.content);
				else if (reader.tagName.Equals("CanConquer"))
					origStats.canConquer = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("DeploymentStyle"))
					deployment = (Creature.DEPLOYMENT_STYLE)int.Parse(reader.content);
				else if (reader.tagName.Equals("AlwaysDestroys"))
					origStats.alwaysDestroys = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("QuickStrikeWhenAttacking"))
					origStats.actsFirstWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("SlowStrikeWhenAttacking"))
					origStats.actsLastWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("QuickStrikeWhenDefending"))
					origStats.actsFirstWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("SlowStrikeWhenDefending"))
					origStats.actsLastWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanMoveWhileDamaged"))
					origStats.canMoveWhileDamaged = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("MustAttackAdjacentEnemy"))
					origStats.mustAttackAdjacentEnemy = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanBeTargeted"))
					origStats.canBeTargeted = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanReceiveEffects"))
					origStats.canReceiveEffects = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanBeTargetedBySpells"))
					origStats.canBeTargetedBySpells = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanAttack"))
					origStats.canAttack = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("DontTakeDamageWhenAttacking"))
					origStats.takesNoDamageWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("DontTakeDamageWhenDefending"))
					origStats.takesNoDamageWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("DontTakeDamageWhenExhausted"))
					origStats.takesNoDamageWhenExhausted = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("DontTakeDamageFromExhausted"))
					origStats.takesNoDamageFromExhausted = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("SpecialFeatureDescription"))
					specialFeatDesc = reader.content;
				else if (reader.tagName.Equals("SpecialFeatureDescriptionKey"))
					specialFeatKey = int.Parse(reader.content);
			}

			// SetCreature runs after construction because the stats need a reference back to the
			// finished creature.
			Creature c = new Creature(origStats, affectEffect);
			c.CreatureID = creatureId;
			c.CardClass = cardClass;
			c.OriginalCardClass = cardClass;
			c.SpecialFeatureDescription = specialFeatDesc;
			c.SpecialFeatureDescriptionKey = specialFeatKey;
			c.deployment = deployment;

			origStats.SetCreature(c);

			// Keyed by card class. A creature missing Card_idCard is stored under -1, and a second
			// such creature would throw.
			creatures.Add(cardClass, c);
		}

		/// <summary>
		/// Only the ids are read here. Name, cost, faction and other shared data come from the card
		/// element in the third pass.
		/// </summary>
		public static void ReadSpell(TinyXmlReader reader) {
			Spell spell = new Spell();
			int cardClass = -1;

			while (reader.Read("spell")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("Card_idCard"))
					cardClass = int.Parse(reader.content);
				if (reader.tagName.Equals("idSpell"))
					spell.SpellID = int.Parse(reader.content);
			}

			spell.CardClass = cardClass;
			spell.OriginalCardClass = cardClass;

			spells.Add(cardClass, spell);
		}

		/// <summary>
		/// A Spell is used as a plain carrier for the shared card fields. The encoded quote entity
		/// is turned back into a quote character.
		/// </summary>
		public static void ReadCard(TinyXmlReader reader) {
			Card card = new Spell();
			int cardClass = -1;

			while (reader.Read("card")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idCard")) {
					cardClass = int.Parse(reader.content);
					card.CardClass = cardClass;
				}
				if (reader.tagName.Equals("Faction_idFaction"))
					card.Faction = (GameConstants.Faction)int.Parse(reader.content);
				if (reader.tagName.Equals("Description"))
					card.Description = reader.content.Replace("&quot;", "\"");
				if (reader.tagName.Equals("DescriptionKey"))
					card.DescriptionKey = int.Parse(reader.content);
				if (reader.tagName.Equals("Name"))
					card.DebugName = reader.content;
				if (reader.tagName.Equals("NameKey"))
					card.NameKey = int.Parse(reader.content);
				if (reader.tagName.Equals("ResourceCost"))
					card.ResourceCost = int.Parse(reader.content);
				if (reader.tagName.Equals("LoyaltyCost"))
					card.LoyaltyCost = int.Parse(reader.content);
				if (reader.tagName.Equals("Rarity"))
					card.Rarity = int.Parse(reader.content);
				if (reader.tagName.Equals("isPartOfPromoted"))
					card.IsPartOfPromoted = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("AI_AbilityEstimate"))
					card.AI_AbilityEstimate = int.Parse(reader.content);
				// This uses cardClass as read so far, so idCard has to come before
				// EliteVersionOf_idCard within the element, or the mapping is stored under -1.
				if (reader.tagName.Equals("EliteVersionOf_idCard")) {
					int normalClass = int.Parse(reader.content);
					eliteToNormal.Add(cardClass, normalClass);
					normalToElite.Add(normalClass, cardClass);
				}
			}

			cards.Add(cardClass, card);
		}

		/// <summary>
		/// The hero's ability text is kept apart from the card Description, which
		/// ReadCardConnections copies over later.
		/// </summary>
		public static void ReadHero(TinyXmlReader reader) {
			Hero hero = new Hero();
			int cardClass = -1;
			string abilityDesc = null;
			int abilityDescKey = 0;

			while (reader.Read("hero")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idHero"))
					hero.HeroID = int.Parse(reader.content);
				if (reader.tagName.Equals("Card_idCard"))
					cardClass = int.Parse(reader.content);
				if (reader.tagName.Equals("Description"))
					abilityDesc = reader.content;
				if (reader.tagName.Equals("DescriptionKey"))
					abilityDescKey = int.Parse(reader.content);
			}

			hero.CardClass = cardClass;
			hero.OriginalCardClass = cardClass;
			hero.HeroAbilityDescription = abilityDesc;
			hero.HeroAbilityDescriptionKey = abilityDescKey;

			heros.Add(cardClass, hero);
		}

		/// <summary>
		/// The Spell passed in is a placeholder owner for a data-only ability. With any non-zero
		/// hardcoded id, the hardcoded object replaces it after taking every XML field, so the data
		/// file still sets costs, targeting and triggers.
		/// </summary>
		public static void ReadAbility(TinyXmlReader reader) {
			int id = -1;
			Ability newAbility = new Ability(new Spell());

			HardcodedAbilities.idHardcodedAbility hardcodedId = HardcodedAbilities.idHardcodedAbility.None;

			while (reader.Read("ability")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idAbility"))
					id  = int.Parse(reader.content);
				if (reader.tagName.Equals("idHardcodedAbility"))
					hardcodedId = (HardcodedAbilities.idHardcodedAbility)int.Parse(reader.content);
				if (reader.tagName.Equals("Description"))
					newAbility.debugDescription = reader.content.Replace("&quot;", "\"");
				if (reader.tagName.Equals("DescriptionKey"))
					newAbility.descriptionKey = int.Parse(reader.content);
				if (reader.tagName.Equals("ResourceCost"))
					newAbility.resourceCost = int.Parse(reader.content);
				if (reader.tagName.Equals("DominationCost"))
					newAbility.dominationCost = int.Parse(reader.content);
				if (reader.tagName.Equals("Exhausts"))
					newAbility.exhausts = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("Discards"))
					newAbility.discards = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("OncePerTurn"))
					newAbility.oncePerTurn = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("OncePerGame"))
					newAbility.oncePerGame = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("RequiresSacrifice"))
					newAbility.requiresSacrifice = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("TargetType_idTargetType"))
					newAbility.targetType = (Ability.TARGET)int.Parse(reader.content);
				if (reader.tagName.Equals("RecommendedTargetType"))
					newAbility.recommendedTargetType = (Ability.TARGET)int.Parse(reader.content);
				if (reader.tagName.Equals("Trigger_idTrigger"))
					newAbility.trigger = (GameConstants.Trigger)int.Parse(reader.content);
			    if (reader.tagName.Equals("DominationGain"))
			        newAbility.dominationGain = int.Parse(reader.content);
				
			}

			newAbility.abilityID = id;

			if (hardcodedId != 0) {
				Ability hardcoded = HardcodedAbilities.GetAbilityWithID(hardcodedId);

				// An id that HardcodedAbilities does not know aborts the load and reports the
				// abilityID.
				if (hardcoded == null)
					throw new Exception("Invalid hardcoded ability id - abilityID: " + id);

				hardcoded.hardCodedAbilityID = (int)hardcodedId;
				hardcoded.abilityID = newAbility.abilityID;
				hardcoded.debugDescription = newAbility.debugDescription;
				hardcoded.descriptionKey = newAbility.descriptionKey;
				hardcoded.resourceCost = newAbility.resourceCost;
				hardcoded.dominationCost = newAbility.dominationCost;
				hardcoded.exhausts = newAbility.exhausts;
				hardcoded.discards = newAbility.discards;
				hardcoded.oncePerTurn = newAbility.oncePerTurn;
				hardcoded.oncePerGame = newAbility.oncePerGame;
				hardcoded.requiresSacrifice = newAbility.requiresSacrifice;
				hardcoded.targetType = newAbility.targetType;
				hardcoded.recommendedTargetType = newAbility.recommendedTargetType;
				hardcoded.trigger = newAbility.trigger;
				hardcoded.dominationGain = newAbility.dominationGain;
				newAbility = hardcoded;
			}

			// The hardcoded object, if any, is what gets stored, so effects linked in the second
			// pass attach to it.
			abilities.Add(id, newAbility);
		}

		/// <summary>
		/// Counts are stored as read on the effect itself, while resource and domination changes go
		/// into a PlayerStats object attached at the end.
		/// </summary>
		public static void ReadPlayerEffect(TinyXmlReader reader) {
			PlayerEffect pEffect = new PlayerEffect();
			PlayerStats stats = new PlayerStats();

			int id = -1;

			while (reader.Read("playereffect")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idPlayerEffect"))
					id = int.Parse(reader.content);
				if (reader.tagName.Equals("EffectType_idEffectType"))
					pEffect.type = (PlayerEffect.TYPE)int.Parse(reader.content);
				if (reader.tagName.Equals("DrawCards"))
					pEffect.drawCards = int.Parse(reader.content);
				if (reader.tagName.Equals("DrawDiscardedCards"))
					pEffect.drawDiscardedCards = int.Parse(reader.content);
				if (reader.tagName.Equals("DiscardCards"))
					pEffect.discardCards = int.Parse(reader.content);
				if (reader.tagName.Equals("RemoveDiscardedCards"))
					pEffect.removeDiscardedCards = int.Parse(reader.content);
				if (reader.tagName.Equals("MoveDiscardedCardsToDeck"))
					pEffect.moveDiscardedCardsToDeck = int.Parse(reader.content);
				if (reader.tagName.Equals("ShuffleDiscardedCardsToDeck"))
					pEffect.shuffleDiscardedCardsToDeck = int.Parse(reader.content);
				if (reader.tagName.Equals("DiscardCardsFromDeck"))
					pEffect.discardFromDeck = int.Parse(reader.content);
				if (reader.tagName.Equals("Domination"))
					stats.domination = int.Parse(reader.content);
				if (reader.tagName.Equals("Resources"))
					stats.resources = int.Parse(reader.content);
				// Stored as 1 or -1 rather than 1 or 0. For example, a value of 0 gives -1, and an
				// absent element leaves the PlayerStats default.
				if (reader.tagName.Equals("DeployNextToFriendlies"))
					stats.deployAdjacentFriendlies = (Convert.ToBoolean(int.Parse(reader.content)) ? 1 : -1);
				if (reader.tagName.Equals("NextAbilityFree"))
					stats.nextCardFree = (Convert.ToBoolean(int.Parse(reader.content)) ? 1 : -1);
				if (reader.tagName.Equals("DeployUnitsForFree"))
					stats.deployUnitsForFree = int.Parse(reader.content);
			}

			pEffect.pEffect = stats;

			playerEffects.Add(id, pEffect);
		}

		/// <summary>
		/// Only the creature effect id is stored here. The linked creature stats are filled in by
		/// ReadNodeEffectConnections, and the nodeEffectID by ReadCreatureHasNodeEffectConnections.
		/// </summary>
		public static void ReadNodeEffect(TinyXmlReader reader) {
			NodeEffect nEffect = new NodeEffect();
			NodeStats stats = new NodeStats();

			int id = -1;

			while (reader.Read("nodeeffect")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idNodeEffect"))
					id = int.Parse(reader.content);
				if (reader.tagName.Equals("CreatureEffect_idCreatureEffect"))
					nEffect.creatureEffectID = int.Parse(reader.content);
				if (reader.tagName.Equals("EffectType_idEffectType"))
					nEffect.type = (NodeEffect.NODE_EFFECT_TYPE)int.Parse(reader.content);
				if (reader.tagName.Equals("LimitedToFriendliesOrEnemies_idFriendliesEnemies"))
					nEffect.neLimitedTo = (NodeEffect.TARGET)int.Parse(reader.content);
				if (reader.tagName.Equals("CreatureEffectLimitedTo_idFriendliesEnemies"))
					nEffect.ceLimitedTo = (NodeEffect.TARGET)int.Parse(reader.content);
				if (reader.tagName.Equals("NodeEffectArea_idNodeEffectArea"))
					nEffect.area = (NodeEffect.AREA)int.Parse(reader.content);
				if (reader.tagName.Equals("LimitedToFaction"))
					nEffect.limitedToFaction = (GameConstants.Faction)int.Parse(reader.content);
				if (reader.tagName.Equals("DeployableForP1"))
					stats.deployableForP1 = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("DeployableForP2"))
					stats.deployableForP2 = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("DeployableForOwner"))
					stats.deployableForOwner = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("OnlyEmpty"))
					nEffect.onlyEmptyNodes = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("CanTarget"))
					stats.canTarget = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("ControlledBy"))
					stats.controlledBy = (Node.NodeOwner)int.Parse(reader.content);
				if (reader.tagName.Equals("DeployableForOwner"))
					stats.deployableForOwner = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("ApplyCreatureEffectOnce"))
					nEffect.applyCreatureEffectOnce = Convert.ToBoolean(int.Parse(reader.content));
				if (reader.tagName.Equals("IsPersistentCreatureEffect"))
					nEffect.isPersistentCreatureEffect = Convert.ToBoolean(int.Parse(reader.content));
			}

			nEffect.nodeEffect = stats;

			nodeEffects.Add(id, nEffect);
		}

		/// <summary>
		/// The id is stored both as the table key and on the effect. These stats start from the
		/// bare CreatureStats constructor, without the Defaults() call used for creatures.
		/// </summary>
		public static void ReadCreatureEffect(TinyXmlReader reader) {
			CreatureEffect cEffect = new CreatureEffect();
			CreatureStats stats = new CreatureStats();

			int id = -1;

			while (reader.Read("creatureeffect")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idCreatureEffect")) {
					id = int.Parse(reader.content);
					cEffect.creatureEffectID = id;
				}
				if (reader.tagName.Equals("EffectType_idEffectType"))
					cEffect.type = (CreatureEffect.TYPE)int.Parse(reader.content);
				// The fields are split: per-effect rules such as destroys, removes, length and
				// strength limits go on the effect, and stat changes go into the stats object.
				if (reader.tagName.Equals("MovementPoints"))
					stats.movementPoints = int.Parse(reader.content);
				else if (reader.tagName.Equals("Strength"))
					stats.strength = int.Parse(reader.content);
				else if (reader.tagName.Equals("Stamina"))
					stats.stamina = int.Parse(reader.content);
				else if (reader.tagName.Equals("Toughness"))
					stats.toughness = int.Parse(reader.content);
				else if (reader.tagName.Equals("AttackBonus"))
					stats.attackBonus = int.Parse(reader.content);
				else if (reader.tagName.Equals("DefenseBonus"))
					stats.defenseBonus = int.Parse(reader.content);
				else if (reader.tagName.Equals("CanConquer"))
					stats.canConquer = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("Exhausted"))
					stats.exhausted = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("DamageTaken"))
					stats.damageTaken = int.Parse(reader.content);
				else if (reader.tagName.Equals("DamageTakenIfNotDestroyed"))
					cEffect.damageTakenIfNotDestroyed = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("DestroyedEndOfTurn"))
					stats.destroyedEndOfTurn = Convert.ToInt32(reader.content);
				else if (reader.tagName.Equals("IsDestroyed"))
					cEffect.destroysTarget = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("IsRemoved"))
					cEffect.removesTarget = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("RemoveWhenDestroyed"))
					stats.removeWhenDestroyed = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("okIfInStronghold"))
					cEffect.okIfInStronghold = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("MinimumStrength"))
					cEffect.minimumStrength = int.Parse(reader.content);
				else if (reader.tagName.Equals("MaximumStrength"))
					cEffect.maximumStrength = int.Parse(reader.content);
				else if (reader.tagName.Equals("LengthInTurns"))
					cEffect.lengthInTurns = int.Parse(reader.content);
				else if (reader.tagName.Equals("CanBeTargeted"))
					stats.canBeTargeted = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanBeTargetedBySpells"))
					stats.canBeTargetedBySpells = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanAttack"))
					stats.canAttack = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CanUseAbility"))
					stats.canUseAbility = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("QuickStrikeWhenAttacking"))
					stats.actsFirstWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("QuickStrikeWhenDefending"))
					stats.actsFirstWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("SlowStrikeWhenAttacking"))
					stats.actsLastWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("SlowStrikeWhenDefending"))
					stats.actsLastWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				else if (reader.tagName.Equals("CannotDealDamageForTurns"))
					stats.cannotDealDamageForTurns = Convert.ToInt32(reader.content);
				else if (reader.tagName.Equals("MaximumBaseCost"))
					cEffect.maximumBaseCost = Convert.ToInt32(reader.content);
				else if (reader.tagName.Equals("DrawCardsWhenDestroyed"))
					stats.drawCardsWhenDestroyed = Convert.ToInt32(reader.content);
				else if (reader.tagName.Equals("MinimumDamageTaken"))
					cEffect.minimumDamageTaken = Convert.ToInt32(reader.content);
			}

			// This stats object is later shared by reference with any node effect that links to
			// this effect.
			cEffect.effect = stats;

			creatureEffects.Add(id, cEffect);
		}

		/// <summary>
		/// A maps element without idMap is stored under -1, and a missing Definition is stored as
		/// null.
		/// </summary>
		public static void ReadMaps(TinyXmlReader reader) {
			int id = -1;
			string definition = null;

			while (reader.Read("maps")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("idMap"))
					id = int.Parse(reader.content);
				if (reader.tagName.Equals("Definition"))
					definition = reader.content;
			}

			maps.Add(id, definition);
		}

		/// <summary>
		/// Third pass. Elite carriers are dropped and nothing is copied to them, since elite cards
		/// are later cloned from their normal versions. Failed ability or card lookups are
		/// re-thrown with the id so the bad data can be found.
		/// </summary>
		public static void ReadCardConnections(TinyXmlReader reader) {
			int cardClass = -1;
			int abilityId = -1;

			while (reader.Read("card")) {
				if (!reader.isOpeningTag)
					continue;
				
				if (reader.tagName.Equals("idCard"))
					cardClass = int.Parse(reader.content);
				if (reader.tagName.Equals("Ability_idAbility"))
					abilityId = int.Parse(reader.content);
			}

			if (IsElite(cardClass)) {
				cards.Remove(cardClass);
				return;
			}

			Ability a = null;
			try {
				if (abilityId != -1)
					a = abilities[abilityId];
			}
			catch (Exception) {
				throw new Exception("Ability not found: " + abilityId);
			}

			try {
				if (a != null)
					cards[cardClass].Ability = a;
			}
			catch (Exception) {
				throw new Exception("Card not found: " + cardClass);
			}


			// Looks in creatures, then spells, then heroes. A card with no subclass element
			// throws.
			Card c;
			if (creatures.ContainsKey(cardClass)) {
				c = creatures[cardClass];

			} else if (spells.ContainsKey(cardClass)) {
				c = spells[cardClass];
				
			} else if (heros.ContainsKey(cardClass)) {
				c = heros[cardClass];

			} else
				throw new Exception("Encountered unknown card id " + cardClass);

			// Copies every shared field from the carrier, including any ability and passive
			// abilities attached earlier, so this must run after the second pass.
			c.CopyAbilitiesFrom(cards[cardClass]);
			c.Description = cards[cardClass].Description;
			c.DescriptionKey = cards[cardClass].DescriptionKey;
			c.Faction = cards[cardClass].Faction;
			c.DebugName = cards[cardClass].DebugName;
			c.NameKey = cards[cardClass].NameKey;
			c.ResourceCost = cards[cardClass].ResourceCost;
			c.LoyaltyCost = cards[cardClass].LoyaltyCost;
			c.Rarity = cards[cardClass].Rarity;
			c.AI_AbilityEstimate = cards[cardClass].AI_AbilityEstimate;
			c.IsPartOfPromoted = cards[cardClass].IsPartOfPromoted;
		}

		/// <summary>
		/// The passive ability is attached to the carrier in the cards table, not to the creature.
		/// The third pass copies it over. An unknown card or ability id throws
		/// KeyNotFoundException.
		/// </summary>
		public static void ReadCardHasPassiveAbility(TinyXmlReader reader) {
			int cardId = -1;
			int abilityId = -1;

			while (reader.Read("card_has_passiveability")) {
				if (!reader.isOpeningTag)
					continue;

				if (reader.tagName.Equals("Creature_Card_idCard"))
					cardId = int.Parse(reader.content);
				else if (reader.tagName.Equals("Ability_idAbility"))
					abilityId = int.Parse(reader.content);
			}

			Card card = cards[cardId];
			Ability ability = abilities[abilityId];
			card.AddTriggeredAbility(ability);
		}

		/// <summary>
		/// Does nothing, so the outer loop in ReadClasses goes on through this element's children
		/// as ordinary tags. The same holds for the other empty connection readers below.
		/// </summary>
		public static void ReadCreatureConnections(TinyXmlReader reader) {
		}

		public static void ReadSpellConnections(TinyXmlReader reader) {
		}

		public static void ReadHeroConnections(TinyXmlReader reader) {
		}

		/// <summary>
		/// An id of -1 means no link. The effect objects are shared by reference, so abilities that
		/// link to the same id share one effect instance.
		/// </summary>
		public static void ReadAbilityConnections(TinyXmlReader reader) {
			int id = -1;
			int nodeEffectId = -1;
			int creatureEffectId = -1;
			int creaturePlayerId = -1;

			while (reader.Read("ability")) {
				if (!reader.isOpeningTag)
					continue;
				
				if (reader.tagName.Equals("idAbility"))
					id = int.Parse(reader.content);
				if (reader.tagName.Equals("NodeEffect_idNodeEffect"))
					nodeEffectId = int.Parse(reader.content);
				if (reader.tagName.Equals("CreatureEffect_idCreatureEffect"))
					creatureEffectId = int.Parse(reader.content);
				if (reader.tagName.Equals("PlayerEffect_idPlayerEffect"))
					creaturePlayerId = int.Parse(reader.content);
			}

			Ability a = abilities[id];

			if (nodeEffectId != -1)
				a.nEffect = nodeEffects[nodeEffectId];
			if (creatureEffectId != -1)
				a.cEffect = creatureEffects[creatureEffectId];
			if (creaturePlayerId != -1)
				a.pEffect = playerEffects[creaturePlayerId];
		}

		public static void ReadPlayerEffectConnections(TinyXmlReader reader) {
		}

		/// <summary>
		/// Gives the node effect the same CreatureStats object as the linked creature effect, not a
		/// copy. A node effect with no creature effect is left unchanged.
		/// </summary>
		public static void ReadNodeEffectConnections(TinyXmlReader reader) {
			int nodeEffectId = -1;
			int creatureEffectId = -1;

			while (reader.Read("nodeeffect")) {
				if (!reader.isOpeningTag)
					continue;
				
				if (reader.tagName.Equals("idNodeEffect"))
					nodeEffectId = int.Parse(reader.content);
				if (reader.tagName.Equals("CreatureEffect_idCreatureEffect"))
					creatureEffectId = int.Parse(reader.content);
			}
			if (creatureEffectId != -1) {
				NodeEffect nEffect = nodeEffects[nodeEffectId];
				CreatureEffect cEffect = creatureEffects[creatureEffectId];
				CreatureStats creatureStats = cEffect.effect;
				nEffect.creatureEffect = creatureStats;
			}
		}

		public static void ReadCreatureEffectConnections(TinyXmlReader reader) {
		}


		/// <summary>
		/// Assigns original, unupgraded node effects to creatures.
		/// </summary>
		/// <param name="reader"></param>
		public static void ReadCreatureHasNodeEffectConnections(TinyXmlReader reader) {
			// The nodeEffectID is set here, not in ReadNodeEffect. Only the last creature and node
			// effect ids in the element are used for the link, and the creature is looked up by
			// its card class.
			int creatureId = -1;
			int nodeEffectId = -1;

			while (reader.Read("creature_has_nodeeffect")) {
				if (!reader.isOpeningTag)
					continue;
				
				if (reader.tagName.Equals("Creature_Card_idCard"))
					creatureId = int.Parse(reader.content);
				else if (reader.tagName.Equals("NodeEffect_idNodeEffect")) {
					nodeEffectId = int.Parse(reader.content);
					nodeEffects[nodeEffectId].nodeEffectID = nodeEffectId;
				}
			}

			Creature creature = creatures[creatureId];
			creature.AddOrigNodeEffect(nodeEffects[nodeEffectId]);
		}
	}
}
