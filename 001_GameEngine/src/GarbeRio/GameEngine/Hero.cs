/*
 * Hero is a Card with a fixed AI rating of 50, its own ability description text and key, and an
 * id, all carried over by the copy constructors. Heroes sort by faction in reverse order; null and
 * non-Hero objects sort before this hero.
 */
using System;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Hero.
	/// A hero instance.
	/// </summary>
	public class Hero : Card
	{
		private string heroAbilityDescription;
		private int heroAbilityDescriptionKey;
		private int heroID;

		public Hero() : base() {}

		/// <summary>
		/// Copies the hero-specific fields after the base card copy; the flag is passed to the base
		/// card.
		/// </summary>
		public Hero(Hero copy,bool AI_copy) : base(copy,AI_copy) 
		{
			heroAbilityDescription = copy.heroAbilityDescription;
			heroAbilityDescriptionKey = copy.heroAbilityDescriptionKey;
			heroID = copy.heroID;
		}

		public Hero(Hero copy) : this(copy,false) 
		{
		}

		public override int Rating
		{
			get { return 50; }
		}

		public override object Clone()
		{
			return new Hero (this);
		}

		public override int CompareTo (object obj)
		{
			if (obj == null) {
				return 1;
			}

			if (obj is Hero) {
				Hero rhs = obj as Hero;
				// Negated so heroes sort by faction from highest to lowest.
				return -Faction.CompareTo(rhs.Faction);
			}

			return 1;
		}

		#region Ability Description
		public string HeroAbilityDescription {
			get {
				return heroAbilityDescription;
			}
			set {
				heroAbilityDescription = value;
			}
		}

		public int HeroAbilityDescriptionKey {
			get {
				return heroAbilityDescriptionKey;
			}
			set {
				heroAbilityDescriptionKey = value;
			}
		}
		#endregion

		public int HeroID {
			get {
				return heroID;
			}
			set {
				heroID = value;
			}
		}

	}
}
