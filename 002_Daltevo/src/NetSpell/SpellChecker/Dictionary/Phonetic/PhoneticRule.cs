namespace NetSpell.SpellChecker.Dictionary.Phonetic
{
	/// <summary>
	/// A phonetic rule; the element type of <see cref="PhoneticRuleCollection"/>.
	/// </summary>
	public class PhoneticRule
	{
	}
}
