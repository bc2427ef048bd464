/*
 * Builds an ordered list of Asn1 values. Each Add method passes its argument to the matching Asn1
 * factory and appends the result. AddSequence wraps a whole nested collection as one element, so
 * trees of values are built from the bottom up.
 */
namespace ValroVex
{
    internal class Asn1Collection : System.Collections.ObjectModel.Collection<Asn1>
    {
        public void AddBoolean( bool value )
        {
            this.Add( Asn1.CreateBoolean( value ) );
        }

        public void AddInteger( int value, int minlength = 1 )
        {
            this.Add( Asn1.CreateInteger( value, minlength ) );
        }
        
        public void AddOctetString( BinaryData value )
        {
            this.Add( Asn1.CreateOctetString( value ) );
        }

        public void AddNull()
        {
            this.Add( Asn1.CreateNull() );
        }

        public void AddObjectIdentifier( string value )
        {
            this.Add( Asn1.CreateObjectIdentifier( value ) );
        }

        public void AddSequence( Asn1Collection ac )
        {
            this.Add( Asn1.CreateSequence( ac ) );
        }
    }
}
