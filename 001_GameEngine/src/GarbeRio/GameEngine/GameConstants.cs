/*
 * Shared game constants: faction ids and names, deck and hand limits, timers, ability trigger ids
 * and board drag bounds. It also has two helpers: a version check against
 * VersionNumber.VERSION_NUMBER, and a lookup from a faction to its long or short display name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace GarbeRio.GameEngine
{
    public class GameConstants
    {
        public const int DEFAULT_RETRYCOUNT = 5;

        /// <summary>
        /// Numbering starts at 1, so default(Faction), which is 0, matches no case in
        /// GetNameForFaction and makes it throw.
        /// </summary>
        public enum Faction { ALCHEMISTS = 1, MYSTICS = 2, COVENANT = 3, UBERMEN = 4, PRIMAL = 5, DOMINION = 6, OSIRIS = 7, DRAGON = 8, NETHER = 9, NEUTRAL = 10 };

        public const string WEB_SHOP_URL = "https://www.game-shop.example/SRPoints/buypoints.php";
        public const string IAH_SHOP_URL = "https://www.game-shop.example/SRPoints/iah/iah.php";
        public const string LEVELUP_SHOP_URL = "https://www.game-shop.example/SRPoints/levelup/levelup.php";

        /// <summary>
        /// These full names are returned by GetNameForFaction when shortName is false. The Short
        /// variants below are used when it is true.
        /// </summary>
        public const string NameAlchemists = "Order of Zahir";
        public const string NameMystics = "Bearclaw Brotherhood";
        public const string NameCovenant = "Danann Covenant";
        public const string NameUbermen = "The Vril Society";
        public const string NamePrimal = "Primal";
        public const string NameDominion = "Dominion";
        public const string NameOsiris = "Sons of Osiris";
        public const string NameDragon = "Dragon Enclave";
        public const string NameNether = "Nether";
        public const string NameNeutral = "Neutral";

        public const string NameAlchemistsShort = "Zahir";
        public const string NameMysticsShort = "Bearclaw";
        public const string NameCovenantShort = "Danann";
        public const string NameUbermenShort = "Vril";
        public const string NamePrimalShort = "Primal";
        public const string NameDominionShort = "Dominion";
        public const string NameOsirisShort = "Osiris";
        public const string NameDragonShort = "Dragon";
        public const string NameNetherShort = "Nether";
        public const string NameNeutralShort = "Neutral";

        /// <summary>
        /// NAME_COUNT is the last entry, so its value, 10, equals the number of names listed before
        /// it.
        /// </summary>
        public enum AI_NAMES
        {
            Player25486847, Player48876321, Player48762211, Player92487562, Player82254755, Player33211548, Player10048652, Player02154788,
            Player30004477, Player73194851, NAME_COUNT
        };

        public const int MIN_NUMBER_OF_CARDS_IN_DECK = 30;
        /// <summary>
        /// Set to int.MaxValue, this leaves no practical upper bound on deck size.
        /// </summary>
        public const int MAX_NUMBER_OF_CARDS_IN_DECK = int.MaxValue;
        public const int MAX_NUMBER_OF_SAME_CARD_IN_DECK = 3;
        /// <summary>
        /// A separate, lower per-card cap of 2, next to the general cap of 3 above.
        /// </summary>
        public const int MAX_NUMBER_OF_SAME_CARD_IN_DECK_FACTIONHERO = 2;

        public const int CARDS_FOR_ELITE = 10;

        /// <summary>
        /// This is static rather than const, so the value can be changed at runtime, like
        /// TURN_TIME_LIMIT.
        /// </summary>
        public static int DOMINATION_POINTS_TO_WIN = 60;

        public static float TURN_TIME_LIMIT = 120.0f; // 120 seconds
        public const int MAX_HAND_SIZE = 8;

        public const float TURN_TIME_LIMIT_WARNING_START = 20.0f; // 20 seconds

        public const float IDLE_TIME_LIMIT = 90.0f; // 90 seconds
        public const float IDLE_TIME_LIMIT_WARNING_START = 11.0f; // 11 seconds

        /// <summary>
        /// Numbering starts at 1 and each later entry counts up from it. Inserting or reordering
        /// entries shifts the numbers of all entries that follow.
        /// </summary>
        public enum Trigger {DEPLOYED = 1, DESTROYED, ATTACKED, ATTACKS, MOVED, START_OF_TURN_P1_EARLY,
                             START_OF_TURN_P2_EARLY, START_OF_TURN_P1_LATE, START_OF_TURN_P2_LATE, FIGHT_OVER,
                             P1_DEPLOYED_UNIT, P2_DEPLOYED_UNIT, P1_LOST_UNIT, P2_LOST_UNIT, CONQUERED,
                             PRIMARY_ABILITY_USED, TOOK_1PT_OF_DAMAGE, KILLED_ENEMY, REMOVED, END_TURN, 
                             BEFORE_PRIMARY_ABILITY_USED, AFTER_FIGHT, P1_DISCARDED, P2_DISCARDED,
                             P1_USED_ACTION, P2_USED_ACTION, DAMAGED_ENEMY, TARGETED_BY_SPELL}

        public const int AI_MATCH_WAIT_TIME = 10;
        public const bool USE_AI_IN_MULTIPLAYER = true;
        public const int MULTIPLAYER_LEVEL_LIMIT = 0;
        public const float DOUBLE_CLICK_TIME = 0.3f;

        public const float MINI_CARD_SIDE_LENGTH = 3.5f;
        /// <summary>
        /// With a side length of 3.5, the top limit is 3.5*7/2+3 = 15.25 and the bottom limit is
        /// -(3.5*5)/2+1.5 = -7.25.
        /// </summary>
        public const float TABLE_CARD_DRAG_LIMIT_TOP = (MINI_CARD_SIDE_LENGTH *7)/2.0f+3.0f;
        public const float TABLE_CARD_DRAG_LIMIT_BOTTOM = -(MINI_CARD_SIDE_LENGTH *5)/2.0f+1.5f;
        /// <summary>
        /// The field is readonly, but the list it holds can still have items added or removed.
        /// </summary>
        public static readonly List<string> ShopHeroOrder = new List<string> {"Rasputin", "Baba Yaga", "Boris Kane", "Morgana Le Fay", "Queen Mab" ,
            "Karl Maria Viligut", "Tarnhari", "Miguel Rosenau", "Franz Tausend", "Fulcanelli", "Elder Zhang Guo", "Master yu Ming", "Samuel Ong", "Alistair Crowley", "Imhotep"};

        /// <summary>
        /// Hex colours wrapped in square brackets, in the form of a text colour tag.
        /// </summary>
        public const string SHOP_CANT_AFFORD_COLOR = "[#dc3a29]";
        public const string DECK_EDITOR_CARD_COUNT_COLOR = "[#ffe9bb]";

        /// <summary>
        /// Compares dot-separated numeric parts from left to right. With local "1.4.2", "1.5.0"
        /// passes at the second part, "1.3.9" fails there, "1.4.2" passes after all parts match,
        /// and "1.4" fails on the part count. A part that is not an integer makes int.Parse throw.
        /// </summary>
        public static bool IsVersionOK( string version ) {

            if( version == null  )
                return false;

            string[] local_version = VersionNumber.VERSION_NUMBER.Split( '.' );
            string[] incoming_version = version.Split( '.' );

            if( incoming_version.Length != local_version.Length )
                return false;

            for( int i = 0; i < local_version.Length; ++i ) {

                int incomingver = int.Parse( incoming_version[i] );
                int localver = int.Parse( local_version[i] );

                if( incomingver < localver )
                    return false;
                if( incomingver == localver )
                    continue;

                // The first part that is higher decides the result, so the later parts are not
                // compared. "2.0.0" passes against "1.4.2".
                return true; // Any higher digit means we know we are OK
            }

            return true;
        }

        /// <summary>
        /// Picks between the long and short name tables. A value matching no case falls out of the
        /// switch and reaches the throw.
        /// </summary>
        public static string GetNameForFaction( Faction faction, bool shortName ) {

            if( shortName ) {
                switch( faction ) {
                    case Faction.ALCHEMISTS: return NameAlchemistsShort;
                    case Faction.COVENANT: return NameCovenantShort;
                    case Faction.MYSTICS: return NameMysticsShort;
                    case Faction.UBERMEN: return NameUbermenShort;
                    case Faction.PRIMAL: return NamePrimalShort;
                    case Faction.DOMINION: return NameDominionShort;
                    case Faction.OSIRIS: return NameOsirisShort;
                    case Faction.DRAGON: return NameDragonShort;
                    case Faction.NETHER: return NameNetherShort;
                    case Faction.NEUTRAL: return NameNeutralShort;
                }
            } else { 
                switch( faction ) {

                    case Faction.ALCHEMISTS: return NameAlchemists;
                    case Faction.COVENANT: return NameCovenant;
                    case Faction.MYSTICS: return NameMystics;
                    case Faction.UBERMEN: return NameUbermen;
                    case Faction.PRIMAL: return NamePrimal;
                    case Faction.DOMINION: return NameDominion;
                    case Faction.OSIRIS: return NameOsiris;
                    case Faction.DRAGON: return NameDragon;
                    case Faction.NETHER: return NameNether;
                    case Faction.NEUTRAL: return NameNeutral;
                }
            }
            throw new System.NotSupportedException( "Unknown faction" );
        }
    }
}
