using System.Collections;

namespace NetSpell.SpellChecker.Dictionary.Phonetic
{
	/// <summary>
	/// Enumerator for phonetic mappings.
	/// </summary>
	public class PhoneticRuleEnumerator : IEnumerator
	{
		private IEnumerator Base;

		private IEnumerable Local;

		/// <summary>
		/// Constructs a new phonetic enumerator using a collection of rules.
		/// </summary>
		/// <param name="mappings">Rules to enumerate.</param>
		public PhoneticRuleEnumerator(PhoneticRuleCollection mappings)
		{
			Local = mappings;
			// The enumerator is fetched once here. Reset rewinds it instead of fetching a new one.
			Base = Local.GetEnumerator();
		}

		/// <summary>
		/// Provides current <see cref="PhoneticRule">rule</see> being iterated on.
		/// </summary>
		public PhoneticRule Current
		{
			get
			{
				// The cast throws if the collection yields an element that is not a PhoneticRule.
				return (PhoneticRule) Base.Current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				// The non-generic Current returns the element without casting.
				return Base.Current;
			}
		}

		/// <summary>
		/// Bumps enumeration pointer to next element.
		/// </summary>
		/// <returns><c>true</c> if there is another element to enumerate, <c>false</c> otherwise.</returns>
		public bool MoveNext()
		{
			return Base.MoveNext();
		}

		/// <summary>
		/// Resets enumeration pointer to beginning of rules.
		/// </summary>
		public void Reset()
		{
			Base.Reset();
		}

		bool IEnumerator.MoveNext()
		{
			return Base.MoveNext();
		}

		void IEnumerator.Reset()
		{
			Base.Reset();
		}
	}
}
