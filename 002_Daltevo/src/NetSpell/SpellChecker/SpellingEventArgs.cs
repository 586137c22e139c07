using System;

namespace NetSpell.SpellChecker
{
	/// <summary>
	/// The word that a <see cref="Spelling"/> event is about.
	/// </summary>
	public class SpellingEventArgs : EventArgs
	{
		private int _textIndex;
		private string _word;
		private int _wordIndex;

		public SpellingEventArgs(string word, int wordIndex, int textIndex)
		{
			_word = word;
			_wordIndex = wordIndex;
			_textIndex = textIndex;
		}

		/// <summary>
		/// Position of the word's first character in <see cref="Spelling.Text"/>.
		/// </summary>
		public int TextIndex
		{
			get { return _textIndex; }
		}

		/// <summary>
		/// The word, without the punctuation around it.
		/// </summary>
		public string Word
		{
			get { return _word; }
		}

		/// <summary>
		/// Number of the word in the text, counting from 0.
		/// </summary>
		public int WordIndex
		{
			get { return _wordIndex; }
		}
	}
}
