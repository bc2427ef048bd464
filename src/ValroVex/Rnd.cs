/*
 * Produces random numbers, booleans, dates, identifiers and strings. Integer, double and date
 * values come from one shared Random seeded from the clock. NextBytes, and every helper built on
 * it, draws from a cryptographic generator instead.
 */
using System;
using System.Security.Cryptography;

namespace ValroVex {

  static class Rnd {
  
    static Rnd() {
      // The cast to int keeps only the low 32 bits of the tick count as the seed.
      Random = new Random( (int)(DateTime.Now.Ticks) );
    }
    
    public static Random Random {get; private set;}
    
    public static int Next() {
      return Random.Next();
    }
    
    public static int Next( int max ) {
      // Returns 0 for max <= 0, so a negative bound never reaches Random.Next.
      return ( max > 0 ) ? Random.Next( max ) : 0;
    }
    
    public static int Next( int min, int max ) {
      if ( max < min ) Any.Swap( ref min, ref max );
      // The upper bound is exclusive, so Next(3, 1) swaps to the range 1..3 and yields 1 or 2.
      return Random.Next( min, max );
    }
    
    public static double NextDouble() {
      return Random.NextDouble();
    }
    
    public static bool NextBoolean() {
      return Next(2) == 1;
    }
    
    public static DateTime NextDateTime() {
      
      // Next(101) gives 0..100, so years run from 1950 to 2050. The day is bounded by DaysInMonth,
      // which keeps the date valid.
      int year = 1950 + Rnd.Next( 101 );
      int month = Rnd.Next( 12 ) + 1;
      int day = Rnd.Next( DateTime.DaysInMonth( year, month ) ) + 1;
      
      int hour = Rnd.Next( 24 );
      int minute = Rnd.Next( 60 );
      int second = Rnd.Next( 60 );
      
      return new DateTime( year, month, day, hour, minute, second );
    }
    
    public static Byte[] NextBytes( int length ) {
      if ( length <= 0 ) return new Byte[0];
      Byte[] buffer = new Byte[ length ];
      using ( var rand = new RNGCryptoServiceProvider() ) {
        rand.GetBytes( buffer );
      }
      return buffer;
    }
    
    public static string NextHexadecimal( int length ) {
      // Each byte gives two hex digits, so length 5 draws 3 bytes, yields six digits and is cut to
      // 5.
      return new BinaryData( NextBytes( length / 2 + 1 ) ).Format( "x02", 0 ).Substring( 0, length );
    }
    
    public static string NextID( int length = 16 ) {
      if ( length <= 0 ) return "";
      var now = DateTime.Now;
      // Twelve timestamp digits plus four random ones make 16 characters. A longer request appends
      // random hex, and a shorter one keeps the tail: length 10 keeps HHmmss plus the four random
      // digits.
      string s = now.ToString( "yyMMddHHmmss" ) + Rnd.NextHexadecimal( 4 );
      int sl = s.Length;
      if ( length > sl )
        return s + Rnd.NextHexadecimal( length - sl );
      else if ( length < sl )
        return s.Substring( sl - length );
      else
        return s;
    }

    public static string NextString( int length, RndStringType type = RndStringType.Alphanumeric ) {
      
      if ( length <= 0 ) return "";
            
      const string letters = "abcdefghijklmnopqrstuvwxyz";
      const string digits = "0123456789";
      
      string allowedChars = null;
      switch ( type ) {
        case RndStringType.Alphanumeric: allowedChars = digits + letters.ToUpper() + letters; break;
        case RndStringType.Alphabetic: allowedChars = letters.ToUpper() + letters; break;
        case RndStringType.Numeric: allowedChars = digits; break;
      }
      
      int allowedCharCount = allowedChars.Length;
      
      var chars = new Char[ length ];
      var data = NextBytes( length );
      // Each random byte picks a character by modulo. For example, byte 200 with 62 alphanumeric
      // characters gives index 14, which is 'E'.
      for ( int j = 0; j < length; j++ ) chars[j] = allowedChars[ data[j] % allowedCharCount ];
      
      return new string( chars );
      
    }
    
    public static string NextNumeric( int length ) {
      return NextString( length, RndStringType.Numeric );
    }
    
  }
}
