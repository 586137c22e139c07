using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using NetSpell.SpellChecker.Dictionary;

namespace NetSpell.SpellChecker
{
	/// <summary>
	/// Checks the words of a text against a <see cref="WordDictionary"/> and suggests
	/// replacements for a word.
	/// </summary>
	/// <remarks>
	/// The text may be HTML. Tags are set aside: a block tag (p, div, br, li, td, ...) ends a
	/// word like white space does, any other tag separates nothing ("a&lt;/b&gt;b" is the one word
	/// "ab"). Punctuation at either end of a word is not part of it, and a word with a digit in it
	/// is not checked. Entities are not decoded; one that stands alone is not a word.
	/// </remarks>
	public class Spelling
	{
		public delegate void MisspelledWordEventHandler(object sender, SpellingEventArgs e);
		public delegate void DoubledWordEventHandler(object sender, SpellingEventArgs e);
		public delegate void EndOfTextEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Raised for a word that is not in the dictionary. Checking stops there; call
		/// <see cref="SpellCheck(int)"/> with the next word index to go on.
		/// </summary>
		public event MisspelledWordEventHandler MisspelledWord;

		/// <summary>
		/// Raised for a known word that repeats the word before it. Checking goes on.
		/// </summary>
		public event DoubledWordEventHandler DoubledWord;

		/// <summary>
		/// Raised when checking reaches the end of the text.
		/// </summary>
		public event EndOfTextEventHandler EndOfText;

		/// <summary>
		/// Edits (insert, delete, substitute, swap two neighbours) allowed between a word and a
		/// suggestion.
		/// </summary>
		private const int MaxEditDistance = 2;

		private static readonly HashSet<string> BlockTags = new HashSet<string>(new string[] {
			"address", "blockquote", "br", "caption", "dd", "div", "dl", "dt", "h1", "h2", "h3", "h4",
			"h5", "h6", "hr", "li", "ol", "p", "pre", "table", "tbody", "td", "tfoot", "th", "thead",
			"tr", "ul" }, StringComparer.OrdinalIgnoreCase);

		private static readonly Regex EntityOnly = new Regex(@"^(&#?\w+;)+$");

		private WordDictionary _dictionary;
		private List<string> _ignoreList = new List<string>();
		private int _maxSuggestions = 25;
		private List<string> _suggestions = new List<string>();
		private string _text = string.Empty;
		private List<string> _words = new List<string>();
		private List<int> _wordStarts = new List<int>();

		public Spelling(WordDictionary dictionary)
		{
			_dictionary = dictionary;
		}

		/// <summary>
		/// Words that are taken as spelled right (compared as written).
		/// </summary>
		public List<string> IgnoreList
		{
			get { return _ignoreList; }
		}

		public int MaxSuggestions
		{
			get { return _maxSuggestions; }
			set { _maxSuggestions = value; }
		}

		/// <summary>
		/// The result of the last <see cref="Suggest"/>, best first.
		/// </summary>
		public List<string> Suggestions
		{
			get { return _suggestions; }
		}

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value == null ? string.Empty : value;
				SplitWords();
			}
		}

		/// <summary>
		/// Checks the text from its first word.
		/// </summary>
		public void SpellCheck()
		{
			SpellCheck(0);
		}

		/// <summary>
		/// Checks the text from the word with the given index (counting from 0).
		/// </summary>
		public void SpellCheck(int startWordIndex)
		{
			for (int i = Math.Max(startWordIndex, 0); i < _words.Count; i++)
			{
				string word = _words[i];
				if (_ignoreList.Contains(word))
				{
					continue;
				}
				if (!_dictionary.Contains(word))
				{
					if (MisspelledWord != null)
					{
						MisspelledWord(this, new SpellingEventArgs(word, i, _wordStarts[i]));
					}
					return;
				}
				if (i > 0 && string.Equals(word, _words[i - 1], StringComparison.OrdinalIgnoreCase))
				{
					if (DoubledWord != null)
					{
						DoubledWord(this, new SpellingEventArgs(word, i, _wordStarts[i]));
					}
				}
			}
			if (EndOfText != null)
			{
				EndOfText(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Fills <see cref="Suggestions"/> with the dictionary words closest to the given word:
		/// only those at the smallest edit distance found (at most two edits, letter case
		/// ignored), ordered by how many letters they share with the word, then by their first
		/// letter matching, then alphabetically, and cut to <see cref="MaxSuggestions"/>.
		/// </summary>
		public void Suggest(string word)
		{
			_suggestions = new List<string>();
			if (string.IsNullOrEmpty(word))
			{
				return;
			}
			string target = word.ToLowerInvariant();
			int best = MaxEditDistance;
			List<string> candidates = new List<string>();
			foreach (string entry in _dictionary.Words)
			{
				if (Math.Abs(entry.Length - target.Length) > best)
				{
					continue;
				}
				int distance = EditDistance(target, entry.ToLowerInvariant(), best);
				if (distance > best)
				{
					continue;
				}
				if (distance < best)
				{
					best = distance;
					candidates.Clear();
				}
				candidates.Add(entry);
			}
			candidates.Sort(delegate(string a, string b)
			{
				int c = LetterDifference(target, a).CompareTo(LetterDifference(target, b));
				if (c == 0)
				{
					c = FirstLetterDiffers(target, a).CompareTo(FirstLetterDiffers(target, b));
				}
				return c != 0 ? c : string.CompareOrdinal(a, b);
			});
			if (candidates.Count > _maxSuggestions)
			{
				candidates.RemoveRange(_maxSuggestions, candidates.Count - _maxSuggestions);
			}
			_suggestions = candidates;
		}

		/// <summary>
		/// Edits that turn a into b, where swapping two neighbouring letters counts as one edit.
		/// Returns max + 1 as soon as the result is known to be larger than max.
		/// </summary>
		private static int EditDistance(string a, string b, int max)
		{
			int[] before = new int[b.Length + 1];
			int[] previous = new int[b.Length + 1];
			int[] current = new int[b.Length + 1];
			for (int j = 0; j <= b.Length; j++)
			{
				previous[j] = j;
			}
			for (int i = 1; i <= a.Length; i++)
			{
				current[0] = i;
				int rowMin = i;
				for (int j = 1; j <= b.Length; j++)
				{
					int cost = a[i - 1] == b[j - 1] ? 0 : 1;
					int d = Math.Min(Math.Min(previous[j] + 1, current[j - 1] + 1), previous[j - 1] + cost);
					if (i > 1 && j > 1 && a[i - 1] == b[j - 2] && a[i - 2] == b[j - 1])
					{
						d = Math.Min(d, before[j - 2] + 1);
					}
					current[j] = d;
					rowMin = Math.Min(rowMin, d);
				}
				if (rowMin > max)
				{
					return max + 1;
				}
				int[] t = before;
				before = previous;
				previous = current;
				current = t;
			}
			return previous[b.Length];
		}

		/// <summary>
		/// Letters that one word has more of than the other, ignoring their order.
		/// </summary>
		private static int LetterDifference(string target, string candidate)
		{
			Dictionary<char, int> counts = new Dictionary<char, int>();
			foreach (char c in target)
			{
				int n;
				counts.TryGetValue(c, out n);
				counts[c] = n + 1;
			}
			foreach (char c in candidate.ToLowerInvariant())
			{
				int n;
				counts.TryGetValue(c, out n);
				counts[c] = n - 1;
			}
			int difference = 0;
			foreach (int n in counts.Values)
			{
				difference += Math.Abs(n);
			}
			return difference;
		}

		private static int FirstLetterDiffers(string target, string candidate)
		{
			return char.ToLowerInvariant(candidate[0]) == target[0] ? 0 : 1;
		}

		/// <summary>
		/// Finds the words of the text and where each starts.
		/// </summary>
		private void SplitWords()
		{
			_words.Clear();
			_wordStarts.Clear();
			StringBuilder token = new StringBuilder();
			List<int> positions = new List<int>();
			for (int i = 0; i < _text.Length; i++)
			{
				bool endsWord = char.IsWhiteSpace(_text[i]);
				if (_text[i] == '<')
				{
					int end = _text.IndexOf('>', i);
					if (end != -1)
					{
						endsWord = BlockTags.Contains(TagName(i));
						i = end;
						if (!endsWord)
						{
							continue;
						}
					}
				}
				if (!endsWord)
				{
					token.Append(_text[i]);
					positions.Add(i);
					continue;
				}
				AddWord(token.ToString(), positions);
				token.Length = 0;
				positions.Clear();
			}
			AddWord(token.ToString(), positions);
		}

		/// <summary>
		/// The name of the tag that starts at the given "&lt;", without a leading "/".
		/// </summary>
		private string TagName(int start)
		{
			int i = start + 1;
			if (i < _text.Length && _text[i] == '/')
			{
				i++;
			}
			int nameStart = i;
			while (i < _text.Length && char.IsLetterOrDigit(_text[i]))
			{
				i++;
			}
			return _text.Substring(nameStart, i - nameStart);
		}

		private void AddWord(string token, List<int> positions)
		{
			if (EntityOnly.IsMatch(token))
			{
				return;
			}
			int first = 0;
			int last = token.Length - 1;
			while (first <= last && !char.IsLetterOrDigit(token[first]))
			{
				first++;
			}
			while (last >= first && !char.IsLetterOrDigit(token[last]))
			{
				last--;
			}
			if (first > last)
			{
				return;
			}
			string word = token.Substring(first, last - first + 1);
			foreach (char c in word)
			{
				if (char.IsDigit(c))
				{
					return;
				}
			}
			_words.Add(word);
			_wordStarts.Add(positions[first]);
		}
	}
}
