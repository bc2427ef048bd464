using System;
using System.Collections.Generic;

namespace ValroVex
{
  /// <summary>
  /// Suddivide un testo in token: testi, delimitatori, blocchi (fra delimitatori di inizio e fine, annidati
  /// se diversi, con il raddoppio come escape se uguali) e, se richiesto, spazi.
  /// I token sono letti in avanti con <see cref="Next"/>; si può tornare a un token già letto
  /// (<see cref="ReturnTo"/>) o fondere più token in uno (<see cref="JoinTo"/>).
  /// </summary>
  public sealed class StringParser
  {
    private string m_text;
    private int m_scan;
    private readonly List<ParserToken> m_tokens = new List<ParserToken>();

    public StringParser(string text = null)
    {
      Delimiters = new ParserDelimiterCollection();
      SpacesUsage = ParserSpacesUsage.DiscardedDelimiters;
      Parse(text);
    }

    public ParserDelimiterCollection Delimiters { get; private set; }

    public ParserSpacesUsage SpacesUsage { get; set; }

    public string Text => m_text;

    /// <summary>Indice del token corrente (-1 prima del primo).</summary>
    public int CurrentIndex { get; private set; }

    public ParserToken Current => (CurrentIndex >= 0 && CurrentIndex < m_tokens.Count) ? m_tokens[CurrentIndex] : null;

    /// <summary>Vero se non restano token da leggere.</summary>
    public bool Completed => !Available(CurrentIndex + 1);

    /// <summary>Reimposta il testo da analizzare (i delimitatori restano).</summary>
    public void Parse(string text)
    {
      m_text = text ?? "";
      m_scan = 0;
      m_tokens.Clear();
      CurrentIndex = -1;
    }

    public bool Next()
    {
      if (!Available(CurrentIndex + 1)) return false;
      CurrentIndex++;
      return true;
    }

    /// <summary>Torna al token di indice dato: il successivo <see cref="Next"/> legge quello seguente.</summary>
    public void ReturnTo(int index)
    {
      if (index < -1 || index >= m_tokens.Count) throw new ArgumentOutOfRangeException(nameof(index));
      CurrentIndex = index;
    }

    /// <summary>Fonde i token da <paramref name="index"/> al corrente in un unico token di testo, che diventa il corrente.</summary>
    public void JoinTo(int index)
    {
      if (index < 0 || index > CurrentIndex) throw new ArgumentOutOfRangeException(nameof(index));
      ParserToken first = m_tokens[index], last = m_tokens[CurrentIndex];
      int end = last.Position + last.Text.Length;
      var joined = new ParserToken(first.Position, ParserTokenType.Text, m_text.Substring(first.Position, end - first.Position), last.Delimiter);
      m_tokens.RemoveRange(index, CurrentIndex - index + 1);
      m_tokens.Insert(index, joined);
      CurrentIndex = index;
    }

    private bool Available(int index)
    {
      while (index >= m_tokens.Count)
      {
        ParserToken t = Scan();
        if (t == null) return false;
        m_tokens.Add(t);
      }
      return true;
    }

    private ParserDelimiter MatchAt(int pos)
    {
      foreach (ParserDelimiter d in Delimiters)
        if (d.IsValid && string.CompareOrdinal(m_text, pos, d.Text, 0, d.Text.Length) == 0) return d;
      return null;
    }

    private bool IsSpace(int pos) => SpacesUsage != ParserSpacesUsage.Preserved && char.IsWhiteSpace(m_text[pos]);

    // fine di un blocco che inizia a pos (dopo il delimitatore di fine, o fine testo se manca)
    private int BlockEnd(ParserDelimiter d, int pos)
    {
      int i = pos + d.Text.Length, n = m_text.Length;
      if (d.MonoTag)
      {
        while (i < n)
        {
          if (string.CompareOrdinal(m_text, i, d.EndText, 0, d.EndText.Length) == 0)
          {
            i += d.EndText.Length;
            if (string.CompareOrdinal(m_text, i, d.EndText, 0, d.EndText.Length) != 0) return i;
          }
          i++;
        }
        return n;
      }
      while (i < n)
      {
        if (string.CompareOrdinal(m_text, i, d.EndText, 0, d.EndText.Length) == 0) return i + d.EndText.Length;
        ParserDelimiter inner = MatchAt(i);
        if (inner != null && inner.Block) i = BlockEnd(inner, i);
        else i++;
      }
      return n;
    }

    private ParserToken Scan()
    {
      int n = m_text.Length;
      while (m_scan < n)
      {
        int pos = m_scan;
        if (IsSpace(pos))
        {
          while (m_scan < n && IsSpace(m_scan)) m_scan++;
          if (SpacesUsage == ParserSpacesUsage.PreservedDelimiters)
            return new ParserToken(pos, ParserTokenType.Space, m_text.Substring(pos, m_scan - pos));
          continue;
        }
        ParserDelimiter d = MatchAt(pos);
        if (d != null)
        {
          m_scan = d.Block ? BlockEnd(d, pos) : pos + d.Text.Length;
          return new ParserToken(pos, d.Block ? ParserTokenType.Block : ParserTokenType.Delimiter, m_text.Substring(pos, m_scan - pos), d);
        }
        // testo fino a spazio, delimitatore o fine
        int i = pos;
        while (i < n && !IsSpace(i) && (d = MatchAt(i)) == null) i++;
        m_scan = i;
        return new ParserToken(pos, ParserTokenType.Text, m_text.Substring(pos, i - pos), (d != null && !d.Block) ? d : null);
      }
      return null;
    }
  }
}
