/*
 * Describes parser delimiters, either single tags or blocks with start and end text, and the
 * tokens they produce. A token keeps its position, type, text and delimiter. For block tokens,
 * BlockInnerText strips the delimiters and, for same-text blocks, unescapes doubled delimiters.
 */
using System;
using System.Collections.ObjectModel;

namespace ValroVex {

  public sealed class ParserDelimiter {

    public ParserDelimiter( string text, bool block = false ) {
      this.Set( text, null, block );
    }

    public ParserDelimiter( string text, string endText ) {
      this.Set( text, endText, block: true );
    }

    public string Text {get; private set;}

    public string EndText {get; private set;}

    private void Set( string text, string endText, bool block ) {
      this.Text = text.ValidString();
      // A block without its own end text uses its start text as the end, making it a mono tag.
      // Without valid start text, EndText stays null.
      this.EndText = (Text!=null) ? endText.ValidString( block?Text:null ) : null;
    }

    public bool IsValid { get {
      return ( Text != null );
    } }

    /// <summary>
    /// Block is derived from EndText rather than stored, so a delimiter with no valid end is
    /// treated as a single tag.
    /// </summary>
    public bool Block { get {
      return (EndText != null);
    } }

    public bool MonoTag { get {
      return ( Block ) ? Object.Equals( Text, EndText ) : true;
    } }

    public override string ToString() {
      return MonoTag ? Text : String.Format( "{0}..{1}", Text, EndText );
    }

  }

  public sealed class ParserDelimiterCollection: Collection<ParserDelimiter> {

    public void Add( string text, bool block = false ) {
      base.Add( new ParserDelimiter( text, block ) );
    }

    public void AddBlock( string text, string endText = null ) {
      base.Add( new ParserDelimiter( text, endText ) );
    }

  }

  public sealed class ParserToken {

    public ParserToken( int position, ParserTokenType type, string text, ParserDelimiter delimiter = null ) {
      this.Position = position;
      this.Type = type;
      this.Text = text.ValidString( "" );
      this.Delimiter = delimiter;
    }

    public ParserToken(): this( 0, ParserTokenType.Undefined, null, null ) { }

    public int Position {get; private set;}

    public ParserTokenType Type {get; private set;}

    public string Text {get; private set;}

    public ParserDelimiter Delimiter {get; private set;}

    public override string ToString() {
      return Text;
    }

    /// <summary>
    /// Strips the start delimiter and, if present, the end delimiter. For example, with a
    /// double-quote delimiter, the token "a""b" gives start 1 and length 5, which drops to 4. That
    /// yields a""b, which unescapes to a"b.
    /// </summary>
    public string BlockInnerText { get {
      string text = Text;
      if ( Type == ParserTokenType.Block && Delimiter != null ) {
        string delimiterText = Delimiter.Text;
        string delimiterEndText = Delimiter.EndText;
        int start = delimiterText.Length;
        int len = text.Length - start;
        if ( text.EndsWith( delimiterEndText ) ) len -= delimiterEndText.Length;
        // A token made only of delimiters leaves no length and gives an empty string.
        if ( len > 0 ) {
          text = text.Substring( start, len );
          if ( Delimiter.MonoTag ) text = text.Replace( delimiterText + delimiterText, delimiterText );
        } else text = "";
      }
      return text;
    } }

  }

}
