using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Daltevo
{
  /// <summary>
  ///  A response format filter. Automatically formats all output in an HTTP web response.
  /// </summary>
  public class HttpFormatFilter : Stream
  {
    #region Fields (3)

    private System.Text.Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
    private HtmlFormatter hf;
    private Stream stream;

    #endregion Fields

    #region Constructors (6)

    /// <summary>
    /// Pass a list of HTML element names to ignore in the form of some <b>List<string></b>. This constructor concatenates script blocks; no scripts are ignored.
    /// </summary>
    public HttpFormatFilter(Stream stm, List<string> elementsToIgnore, bool removeWhiteSpace)
      : this(stm, string.Empty, elementsToIgnore, true, null, null, removeWhiteSpace) { }

    /// <summary>
    /// Pass a tab string and elements to ignore into this constructor. Script blocks are not concatenated nor are any other scripts ignored.
    /// </summary>
    public HttpFormatFilter(Stream stm, string tab, List<string> elementsToIgnore, bool removeWhiteSpace)
      : this(stm, tab, elementsToIgnore, false, null, null, removeWhiteSpace) { }

    /// <summary>
    /// Pass a tab string to this constructor and then a flag to concatenate all the script blocks on the page into one. This version will not exclude scripts from being concatenated.
    /// </summary>
    public HttpFormatFilter(Stream stm, string tab, bool concatScriptBlocks, bool removeWhiteSpace)
      : this(stm, tab, null, concatScriptBlocks, null, null, removeWhiteSpace) { }

    /// <summary>
    /// Pass a tab string to this constructor and then a flag to concatenate all the script blocks on the page into one. Scripts in scriptIgnoreList are excluded from being concatenated.
    /// </summary>
    public HttpFormatFilter(Stream stm, string tab, List<string> elementsToIgnore, bool concatScriptBlocks, List<string> scriptIgnoreList, bool removeWhiteSpace)
      : this(stm, tab, elementsToIgnore, concatScriptBlocks, scriptIgnoreList, null, removeWhiteSpace) { }


    /// <summary>
    /// Pass a stream object 
    /// </summary>
    public HttpFormatFilter(Stream stm, string tab, List<string> elementsToIgnore, bool concatScriptBlocks, List<string> scriptIgnoreList, List<string> noFormattingList, bool removeWhiteSpace)
    {
      // stm receives the formatted bytes, and Flush is forwarded to it.
      stream = stm;
      hf = new HtmlFormatter(tab, elementsToIgnore, concatScriptBlocks, scriptIgnoreList, noFormattingList);
      hf.RemoveFormattingAndSpaces = removeWhiteSpace;

    } // HttpFormatFilter(Stream, string, List<string>, List<string>, List<string>, bool)

    #endregion Constructors

    #region Properties (7)

    /// <summary>
    /// The filter is write-only and forward-only: Read, Seek, SetLength, Length and Position all
    /// throw NotSupportedException.
    /// </summary>
    public override bool CanRead
    {
      get { return false; }
    } // CanRead

    public override bool CanSeek
    {
      get { return false; }
    } // CanSeek

    public override bool CanWrite
    {
      get { return true; }
    } // CanWrite

    public override long Length
    {
      get { throw new NotSupportedException(); }
    } // Length

    public override long Position
    {
      get
      {
        throw new NotSupportedException();
      }
      set
      {
        throw new NotSupportedException();
      }
    } // Position

    #endregion Properties

    #region Methods (6)

    // Public Methods (6) 

    public override void Flush()
    {
      stream.Flush();
    } // Flush()

    public override int Read(byte[] buffer, int offset, int count)
    {
      throw new NotSupportedException();
    } // Read(byte[], in, int)

    public override long Seek(long offset, SeekOrigin origin)
    {
      throw new NotSupportedException();
    } // Seek(long, SeekOrigin)

    public override void SetLength(long value)
    {
      throw new NotSupportedException();
    } // SetLength(long)

    public override void Write(byte[] buffer, int offset, int count)
    {
      // One decoder is kept for the life of the filter, so bytes of a character split across
      // buffers are carried over to the next call.

      // Counts characters, not bytes; for example, a 3-byte UTF-8 character counts as 1.
      int charCount = decoder.GetCharCount(buffer, offset, count);
      char[] chars = new char[charCount];

      int decodedChars = decoder.GetChars(buffer, offset, count, chars, 0);

      // An empty or undecodable buffer writes nothing downstream.
      if (decodedChars <= 0)
        return;

      // Each buffer is parsed separately and the result is encoded as UTF-8, regardless of the
      // response's own encoding.
      byte[] modifiedHtml = System.Text.Encoding.UTF8.GetBytes(hf.Parse(chars));

      // If the formatter returns nothing, nothing is written.
      if (modifiedHtml.Length == 0)
        return;

      stream.Write(modifiedHtml, 0, modifiedHtml.Length);
    } // Write(byte[], int, int)

    #endregion Methods
  } // HttpFormatFilter
}
