using System;
using System.Text;

namespace Mail.Utilities
{
    /// <summary>
    ///     Wrapper for 32 bit integer, utility methods for bit checking, masks, operations, etc.
    /// </summary>
    /// <remarks>
    ///     Make sure you are comfortable working with binary numbers before using this.
    /// </remarks>
    internal struct Int32Bits
    {
        /// <summary>
        ///     Represents a portion of 32 bits.
        /// </summary>
        public struct Section
        {
            /// <summary>
            ///     This section in binary form.
            ///     This will indicate the size of the portion of bits as how many bits are set to 1.
            ///     000000000000000 11111 000 means that the size of the portion is 5 (the length in bits).
            /// </summary>
            public short Mask { get; private set; }
            /// <summary>
            ///     The offset for the portion from the least significant bit.
            ///     000000000000000 11111 000 means that the portion starts at 3 bits from the least significant bit from the right side.
            /// </summary>
            public short Offset { get; private set; }

            internal Section( short mask, short offset )
            {
                this = default( Section );
                Mask = mask;
                Offset = offset;
            }

            public override string ToString()
            {
                return "Section{0x" + Convert.ToString( Mask, 16 ) + ", 0x" + Convert.ToString( Offset, 16 ) + "}";
            }
        }

        //Value stored in this instance
        private uint _bits;

        /// <summary>
        ///     <para>Value stored in this instance.</para>
        /// </summary>
        public int Int { get { return (int)_bits; } }

        /// <summary>
        ///     <para>Gets or sets a portion of the Int.</para>
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName( "Portion" )]
        public int this[Section section]
        {
            get { return ( (int)_bits & ( section.Mask << section.Offset ) ) >>> section.Offset; }
            set
            {
                value <<= section.Offset;
                int mask = ( 0xFFFF & section.Mask ) << section.Offset;
                _bits = ( _bits & (uint)~mask ) | (uint)( value & mask );
            }
        }

        private static short GetRightTail( short val )
        {
            short c = 0;
            while ( ( val & 1 ) != 0 )
            {
                c++;
                val >>= 1;
            }
            return c;
        }

        /// <summary>
        ///     Creates a new Section for the value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"><paramref name="value"/> is smaller than 1.</exception>
        /// <exception cref="InvalidOperationException">The header of the section is beyond bounds due to the size of <paramref name="value"/>.</exception>
        public static Section Create( short value )
        {
            return Create( value, default( Section ) );
        }

        public static Section Create( short value, Section headSection )
        {
            return Create( value, headSection.Mask, headSection.Offset );
        }

        private static Section Create( short value, short maskHeadSection, short offsetHeadSection )
        {
            if ( value < 1 )
            {
                throw new ArgumentException( "Value must be greater or equal to 1", nameof( value ) );
            }
            short offset = (short)( offsetHeadSection + GetRightTail( maskHeadSection ) );
            if ( offset >= 32 )
            {
                throw new InvalidOperationException( "Header is too big! Check your usage" );
            }
            return new Section( LefttoRightMask( value ), offset );
        }

        private static short LefttoRightMask( short val )
        {
            short count = 16;
            while ( ( val & 0x8000 ) == 0 ) //Shift towards left until leftmost bit is 1
            {
                count--;
                val <<= 1;
            }

            //Then fill bits from left with 1, until all bits are 1
            ushort mask = 0;

            while ( count > 0 )
            {
                count--;
                mask <<= 1;
                mask |= 1;
            }

            return (short)mask;
        }

        public override string ToString()
        {
            Int32Bits wrp = this;
            //Setup result, we use StringBuilder because it will be faster than repeated string concatenation. Two integers + formatting.
            StringBuilder sb = new StringBuilder( 45 );
            //Begin with a { for formatting, { will help scope the number as a group.
            sb.Append( '{' );

            long value = wrp._bits;

            for ( int i = 0; i < 32; i++ )
            {
                if ( ( value & 0x80000000L ) != 0 ) //Left most bit of 32 bits is 1
                {
                    sb.Append( '1' );
                }
                else //Left most bit is 0
                {
                    sb.Append( '0' );
                }
                //Shift towards left. Equivalent to multiplying with 2
                value <<= 1;
            }
            sb.Append( '}' );
            return sb.ToString();
        }
    }
}
