/*
 * Spell-checks text against a NetSpell word dictionary read from a file path or a stream, and
 * separately returns suggestions for a single word. SpellCheck stores the text, clears the list of
 * misspelled words, builds a fresh WordDictionary and Spelling checker, and subscribes handlers
 * before starting the check. The misspelled-word handler records each distinct word and resumes
 * checking after it. When the checker signals end of text, Render builds the result and
 * SpellCheckComplete is raised with it. The result is either the text with every occurrence of
 * each misspelled word wrapped in a bold element plus a template and count, or a comma-separated
 * word list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;

using NetSpell.SpellChecker;
using NetSpell.SpellChecker.Dictionary;

namespace Daltevo
{
    public class NetSpellDictionary
    {
        /// <summary>
        /// The default template is the literal "null" and is replaced only by a non-empty argument;
        /// clientID and className are later written into the id and class of each misspelled-word
        /// mark.
        /// </summary>
        public NetSpellDictionary(string spellCheckerCompleteTemplate, string clientID, string className)
        {
            if (!string.IsNullOrEmpty(spellCheckerCompleteTemplate))
            {
                _spellCheckerCompleteTemplate = spellCheckerCompleteTemplate;
            }
            _clientID = clientID;
            _className = className;
        }

        #region Events
        /// <summary>
        /// Raised from the end-of-text handler with the output of Render as its argument.
        /// </summary>
        public event SpellCheckCompleteEventHandler SpellCheckComplete;
        #endregion Events

        #region Properties
        public List<DictionaryItem> Dictionaries
        {
            get
            {
                if (_dictionaries == null)
                {
                    _dictionaries = new List<DictionaryItem>();
                }
                return _dictionaries;
            }
        }

        public bool HtmlEnableResults
        {
            get { return _htmlEnableResults; }
            set { _htmlEnableResults = value; }
        }

        /// <summary>
        /// A pipe-separated word list; empty entries are dropped, and the checker's ignore list is
        /// cleared and refilled only when this value is non-empty.
        /// </summary>
        public string IgnoredWords
        {
            get { return _ignoredWords; }
            set { _ignoredWords = value; }
        }

        /// <summary>
        /// Only GetSuggestions copies this onto the checker; SpellCheck leaves the checker's own
        /// setting in place.
        /// </summary>
        public int MaxSuggestions
        {
            get { return _maxSuggestions; }
            set { _maxSuggestions = value; }
        }

        public string SpellCheckerCompleteTemplate
        {
            get { return _spellCheckerCompleteTemplate; }
        }

        public string Text
        {
            get { return _text; }
        }
        #endregion Properties

        #region Private Fields
        private const string expression = @"((?=&).\b{0}+\b(?=;).)|(\b{0}+\b)";
        private const string templateFolder = "Daltevo.Silverlight.Resources.Templates.{0}";

        private bool _htmlEnableResults = true;
        private int _maxSuggestions = 4;
        /// <summary>
        /// Render returns this string unchanged as its middle part whenever at least one misspelled
        /// word was found.
        /// </summary>
        private string _spellCheckerCompleteTemplate = "null";
        private string _text = string.Empty;

        private string _className;
        private string _clientID;
        private List<DictionaryItem> _dictionaries;
        private string _ignoredWords;
        private Spelling _spellChecker;
        private List<string> _spellCheckReplacementList;
        private WordDictionary _wordDictionary;
        #endregion Private Fields

        #region Public Methods
        public List<string> GetSuggestions(string path, string word)
        {
            return this.GetSuggestions(path, null, word);
        }

        public List<string> GetSuggestions(Stream dictionary, string word)
        {
            return this.GetSuggestions(null, dictionary, word);
        }

        /// <summary>
        /// A non-empty path takes precedence over the stream. Each call builds a new dictionary and
        /// checker, kept in the shared fields, and returns the checker's suggestion list.
        /// </summary>
        public List<string> GetSuggestions(string path, Stream dictionary, string word)
        {
            Stream dictionary1 = dictionary;
            if (!string.IsNullOrEmpty(path))
            {
                StreamReader reader = new StreamReader(path);
                dictionary1 = reader.BaseStream;
            }
            // Disposing the stream here also closes a file opened through the path.
            using (dictionary1)
            {
                this._wordDictionary = new WordDictionary(dictionary1);
                this._wordDictionary.Initialize();
                this._spellChecker = new Spelling(this._wordDictionary);
                this._spellChecker.MaxSuggestions = this.MaxSuggestions;
                this._spellChecker.Suggest(word);
                return this._spellChecker.Suggestions;
            }
        }

        public void SpellCheck(Stream dictionary, string text)
        {
            this.SpellCheck(null, dictionary, null, text);
        }

        public void SpellCheck(string path, string text)
        {
            this.SpellCheck(path, null, null, text);
        }

        /// <summary>
        /// The previous results are cleared first so Render reflects only this run. With neither a
        /// path nor a stream, or with empty text, no check runs and SpellCheckComplete is not
        /// raised.
        /// </summary>
        public void SpellCheck(string path, Stream dictionary, string suggestionWord, string text)
        {
            this._text = text;
            this.SpellCheckReplacementList.Clear();
            Stream dictionary1 = dictionary;
            if (!string.IsNullOrEmpty(path))
            {
                StreamReader reader = new StreamReader(path);
                dictionary1 = reader.BaseStream;
            }
            if (dictionary1 != null)
            {
                using (dictionary1)
                {
                
                    this._wordDictionary = new WordDictionary(dictionary1);
                    this._wordDictionary.Initialize();
                    this._spellChecker = new Spelling(this._wordDictionary);
                    

                    if (!string.IsNullOrEmpty(text))
                    {
                        this._spellChecker.Text = text;
                        if (!string.IsNullOrEmpty(this.IgnoredWords))
                        {
                            this._spellChecker.IgnoreList.Clear();
                            this._spellChecker.IgnoreList.AddRange(this.IgnoredWords.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                        }
                        // The handlers are attached to the checker created in this call, so
                        // earlier checkers receive no new subscriptions.
                        this._spellChecker.MisspelledWord += new Spelling.MisspelledWordEventHandler(this.spellChecker_MisspelledWord);
                        this._spellChecker.DoubledWord += new Spelling.DoubledWordEventHandler(this.spellChecker_DoubledWord);
                        this._spellChecker.EndOfText += new Spelling.EndOfTextEventHandler(this.spellChecker_EndOfText);
                        this._spellChecker.SpellCheck();
                    }
                }
            }
        }

        /// <summary>
        /// In HTML mode the output is three parts joined by the separator token: the marked-up
        /// text, the template or an empty string, and the count of distinct words. For two words,
        /// the last part is "2". Otherwise the result is the words alone, e.g. "teh,recieve".
        /// </summary>
        internal string Render()
        {
            string value = string.Empty;
            if (this.SpellCheckReplacementList.Count > 0)
            {
                value = this.SpellCheckerCompleteTemplate;
            }
            if (this.HtmlEnableResults)
            {
                return string.Format("{0}$spell$checker$complete$sep${1}$spell$checker$complete$sep${2}", this.SpellCheckCorrectionMarkup(), value, this.SpellCheckReplacementList.Count);
            }
            return string.Join(",", ((string[])this.SpellCheckReplacementList.ToArray()));
        }

        protected virtual void OnSpellCheckComplete(SpellCheckCompleteEventArgs e)
        {
            if (this.SpellCheckComplete != null)
            {
                this.SpellCheckComplete(this, e);
            }
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Returns the first selected item. If none is selected, it marks the first item as
        /// selected and returns it. It returns null for an empty list.
        /// </summary>
        private DictionaryItem GetSelectedDictionaryFileName()
        {
            DictionaryItem result = null;
            foreach (DictionaryItem di in Dictionaries)
            {
                if (di.Selected)
                {
                    return di;
                }
            }
            if (Dictionaries.Count > 0)
            {
                result = Dictionaries[0];
                result.Selected = true;
            }
            return result;
        }

        /// <summary>
        /// Words are processed in the order they were first reported, each against the text as
        /// already changed by earlier words. The counter j runs across all words, so the first
        /// mark's id is clientID_1_misspellword and every later id differs.
        /// </summary>
        private string SpellCheckCorrectionMarkup()
        {
            int j = 0;
            if (!string.IsNullOrEmpty(this._text) && (this.SpellCheckReplacementList.Count > 0))
            {
                StringBuilder str = new StringBuilder(this._text);
                foreach (string s in this.SpellCheckReplacementList)
                {
                    // The word is escaped so its characters match literally. The second
                    // alternative matches it as a whole word, and the first one matches it when
                    // preceded by an ampersand and followed by a semicolon.
                    Regex regex = new Regex(string.Format(@"((?=&).\b{0}+\b(?=;).)|(\b{0}+\b)", Regex.Escape(s)));
                    MatchCollection matches = regex.Matches(str.ToString());
                        
                    int prevIndex = -1;
                    int newTextLengthDiff = 0;
                    foreach (Match match in matches)
                    {
                        j++;
                        string str2 = string.Format("<b id=\"{0}_{1}_misspellword\" class=\"{2}-misspelledword\">{3}</b>", new object[] { this._clientID, j, this._className, s });
                        if (prevIndex == -1)
                        {
                            prevIndex = match.Index;
                        }
                        else
                        {
                            // Example: with a 3-letter word and a 60-character mark, a match found
                            // at index 20 is replaced at 77, since the first mark added 57
                            // characters.
                            prevIndex = match.Index + newTextLengthDiff;
                        }
                        // The matches were found before any mark of this word was inserted: each mark
                        // inserted so far moved the later ones on by its own length less the word's.

                        str = str.Replace(s, str2, prevIndex, s.Length);
                        newTextLengthDiff += str2.Length - s.Length;
                    }
                    
                }

                return str.ToString();
            }
            return string.Empty;
        }

        private void spellChecker_DoubledWord(object sender, SpellingEventArgs e)
        {
        }

        /// <summary>
        /// Render relies on the text and the word list filled by SpellCheck and the misspelled-word
        /// handler during this run.
        /// </summary>
        private void spellChecker_EndOfText(object sender, EventArgs e)
        {
            string renderOutput = this.Render();
            SpellCheckCompleteEventArgs args = new SpellCheckCompleteEventArgs(renderOutput);
            this.OnSpellCheckComplete(args);
        }

        /// <summary>
        /// A word repeated in the text is stored only once, so it is marked everywhere by a single
        /// pass in SpellCheckCorrectionMarkup. The nested SpellCheck call restarts checking at the
        /// word after the misspelling, from inside this handler.
        /// </summary>
        void spellChecker_MisspelledWord(object sender, SpellingEventArgs e)
        {
            if (!this.SpellCheckReplacementList.Contains(e.Word))
            {
                this.SpellCheckReplacementList.Add(e.Word);
            }
            if (e.WordIndex <= e.TextIndex)
            {
                int wordIndex = e.WordIndex;
                this._spellChecker.SpellCheck(++wordIndex);
            }
        }

        /// <summary>
        /// Created on first use and kept for the object's lifetime. It holds distinct misspelled
        /// words in the order first reported, and that order sets the mark numbering.
        /// </summary>
        private List<string> SpellCheckReplacementList
        {
            get
            {
                if (this._spellCheckReplacementList == null)
                {
                    this._spellCheckReplacementList = new List<string>();
                }
                return this._spellCheckReplacementList;
            }
        }
        #endregion Private Methods

    }
}
