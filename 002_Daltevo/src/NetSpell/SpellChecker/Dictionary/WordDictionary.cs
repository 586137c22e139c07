using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NetSpell.SpellChecker.Dictionary
{
	/// <summary>
	/// The words of one language, read from a stream.
	/// </summary>
	/// <remarks>
	/// The stream is UTF-8 text with one word per line. Empty lines and lines starting with "#"
	/// are skipped. Possessives ("word's") are not listed: a word ending in "'s" is known when
	/// the word before it is.
	/// </remarks>
	public class WordDictionary
	{
		private Stream _dictionaryStream;
		private HashSet<string> _words = new HashSet<string>(StringComparer.Ordinal);
		private List<string> _wordList = new List<string>();

		/// <summary>
		/// Keeps the stream; <see cref="Initialize"/> reads it. The caller closes the stream.
		/// </summary>
		public WordDictionary(Stream dictionaryStream)
		{
			_dictionaryStream = dictionaryStream;
		}

		/// <summary>
		/// The words in the order they were read.
		/// </summary>
		internal List<string> Words
		{
			get { return _wordList; }
		}

		/// <summary>
		/// Reads the words from the stream given to the constructor.
		/// </summary>
		public void Initialize()
		{
			_words.Clear();
			_wordList.Clear();
			StreamReader reader = new StreamReader(_dictionaryStream, Encoding.UTF8, true);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				if (_words.Add(line))
				{
					_wordList.Add(line);
				}
			}
		}

		/// <summary>
		/// True when the word is listed as written, or in lower case (so a capitalised or
		/// upper-case word at the start of a sentence is known), or is a known word plus "'s".
		/// </summary>
		internal bool Contains(string word)
		{
			if (_words.Contains(word) || _words.Contains(word.ToLowerInvariant()))
			{
				return true;
			}
			if (word.Length > 2 && word.EndsWith("'s", StringComparison.OrdinalIgnoreCase))
			{
				return Contains(word.Substring(0, word.Length - 2));
			}
			return false;
		}
	}
}
