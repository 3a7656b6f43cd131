/*
 * Decodes 12-bit LZW codes into bytes: ReadCode pulls each code, DecodeString expands it backward
 * into decodeStack, and Decompress copies it forward to the output and grows the dictionary from
 * code 256. State is static and reset on each Decompress call, so calls must not overlap.
 */
using System;

namespace Compression
{
	/// <summary>
	/// Decodes LZW data written with 12 bit codes.
	/// </summary>
	class LzwDecoder
	{
		static short codeBits = 12;
		static short extraBits;
		static short maxValue;
		static short maxCode;

		static short[] codeValues;
		static ushort[] prefixCodes;
		static byte[] appendCharacters;
		static byte[] decodeStack;
		static short TABLE_SIZE = 5021;
		static int inputBitCount = 0;
		static uint inputBitBuffer = 0;
		static int inputIndex;

		static LzwDecoder() 
		{
			extraBits = (short)(codeBits - 8);
			// maxValue, 4095, marks the end of input; maxCode, 4094, is the last dictionary slot
			// that gets filled.
			maxValue = (short)((1 << codeBits) - 1);
			maxCode = (short)(maxValue - 1);
			decodeStack = new byte[4000];
		}

		public static int Decompress(byte[] input, byte[] output)
		{
			ushort nextCode, newCode, oldCode, character;
			int outIndex = 0;

			//Initialization of 'static' variables, otherwise multiple instance of
			//decompress function would not work
			inputBitCount = 0;
			inputBitBuffer = 0;
			inputIndex = 0;
			decodeStack		= new byte[4000];
			codeValues			= new short[TABLE_SIZE];
			prefixCodes		= new ushort[TABLE_SIZE];     /* Code representing semi-phrase */
			appendCharacters		= new byte[TABLE_SIZE];       /* Last character of semi-phrase */
			//----------------------------------------------

			nextCode= 256;                                 /* Byte in dictionary */


			oldCode		= ReadCode(input);
			character		= oldCode;
			output[outIndex++] = (byte)oldCode;


			while (true) 
			{
				newCode		= ReadCode(input);

				if (newCode == maxValue)
					break;

				int count;
				/*
				Special case, temp==bytes_used is only true part of the
				time, otherwise tmp > dictionary_ptr.
				*/
				if (newCode >= nextCode) 
				{ 
					decodeStack[0] = (byte)character;
					count = DecodeString(ref decodeStack, oldCode, 1);
				}
				else
					count = DecodeString(ref decodeStack, newCode, 0);


				// decodeStack[count] holds the string's first byte; popping from count down to 0
				// writes the bytes in forward order.
				character = decodeStack[count];
				while (count >= 0)
					output[outIndex++] = decodeStack[count--];

				// Past 4094 no entries are added.
				if (nextCode <= maxCode) 
				{
					prefixCodes[nextCode]    = oldCode;
					appendCharacters[nextCode]   = (byte)character;
					nextCode++;
				}

				oldCode = newCode;
			}

			return outIndex;
		}

		static int DecodeString(ref byte[] buffer, ushort code, 
			int count)
		{
			while(code > 255) 
			{
				buffer[count++] = appendCharacters[code];
				code  = prefixCodes[code];
			}

			buffer[count] = (byte)code;
			return count;
		}

		static ushort ReadCode(byte[] input)
		{

			while(inputBitCount <= 24) 
			{
				// Bytes fill from the top of the buffer: from empty, four bytes load, the top 12
				// bits are returned and 20 bits remain, so the next call adds one byte at shift 4.
				inputBitBuffer |= (uint)(input[inputIndex++] << (24 - inputBitCount));
				inputBitCount += 8;
			}
			ushort result = (ushort)(inputBitBuffer >> (32 - codeBits));
			inputBitBuffer <<= codeBits;
			inputBitCount -= codeBits;
			return result;
		}
	}
}
