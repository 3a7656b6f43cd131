using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Cipher
{
	/// <summary>
	/// Stream cipher for strings;
	/// </summary>
	public class StringCipher
	{
		//Variables
		private string keyText = "";                     //key
		private string asciiKey = "";                    //key in ascii
		protected byte[] KeyState = new byte[StateSize]; //sbox permutation

		//These are the variables to be crypted
		//that should always be initialized in instances
		//of an Encrypted object
		private string clearText = "";                      //Text torCrypte
		private string cryptedText = "";                          //Crypted text

		public StringCipher()
		{
		}

		//Encrypts information
		public bool Encrypt()
		{
			bool success = true;
			try
			{
				//sbox variables
				long i = 0;
				long j = 0;

				//encoding schemes between ascii and memory
				Encoding encoding = Encoding.GetEncoding("iso-8859-1");

				//binarize in ascii
				byte[] input = encoding.GetBytes(clearText);
				byte[] output = new byte[input.Length];

				//copy sbox permutation
				byte[] state = new byte[StateSize];


				// Each call starts from the key schedule rather than from the state a previous
				// call left behind, so the same key always yields the same keystream and Decrypt
				// can undo Encrypt.
				KeyState.CopyTo(state,0);

				for (long index = 0; index < input.Length; index++)
				{
					i = (i+1) % StateSize;
					j = (j + state[i]) % StateSize;
					byte swap = state[i];
					state[i] = state[j];
					state[j] = swap;

					byte plain  = input[index];
					// Indexes and stored values both stay below StateSize, so with 255 the sum is
					// at most 508 before the modulo.
					byte keyByte = state[(state[i]+state[j])%StateSize];
					output[index] = (byte) (plain ^ keyByte);
				}

				//binarize in ascii
				char[] chars = new char[encoding.GetCharCount(output,0,output.Length)];
				// ISO-8859-1 maps each of the 256 byte values to one char, so chars has one entry
				// per output byte and the bytes survive the trip through a string.
				encoding.GetChars(output,0,output.Length,chars,0);

				//array back to string
				cryptedText = new String(chars);
			}
			catch
			{
				// Failure is reported only through the return value, and cryptedText keeps its
				// earlier value.
				success = false;
			}
			return success;
		}

		//Decrypts information
		public bool Decrypt()
		{
			bool success = true;
			try
			{
				// Decryption is the same XOR with the same keystream, so the ciphertext goes
				// through Encrypt as clear text. Afterwards both properties hold the result, but
				// if Encrypt fails clearText is left holding the ciphertext and cryptedText is
				// empty.
				clearText = cryptedText;
				cryptedText="";

				//reverse crypt
				success = Encrypt();

				if (success)
					clearText=cryptedText;
			}
			catch
			{
				success = false;
			}
			return success;
		}


		public string Key
		{
			set
			{
				// Setting the same key again skips the schedule, so KeyState is rebuilt only when
				// the key text changes.
				if (keyText != value)
				{
					keyText = value;
					long j = 0;

					Encoding ascii = Encoding.ASCII;
					Encoding unicode = Encoding.Unicode;

					//convert to a byte array with a new encoding
					byte[] keyBytes = Encoding.Convert(unicode,ascii,unicode.GetBytes(keyText));

					// Key characters outside ASCII are replaced by the encoder's replacement
					// character before they reach the schedule.
					char[] keyChars = new char[ascii.GetCharCount(keyBytes,0,keyBytes.Length)];
					ascii.GetChars(keyBytes,0,keyBytes.Length,keyChars,0);

					//get new password array
					asciiKey = new String(keyChars);   
					long keyLength = keyText.Length;

					//Placeholder key matrix 0 to max; all zero, as before any key, for an empty key
					for(long k = 0; k < StateSize;k++)
						KeyState[k]=(byte)(keyLength > 0 ? k : 0);

					//Key matrix iteration
					for(long i =0; keyLength > 0 && i<StateSize; i++)
					{
						// Key characters repeat cyclically, so with a 4-char key positions 0, 4, 8
						// and so on use its first character.
						j = (j + KeyState[i] + keyChars[i % keyLength]) % StateSize;
						byte swap = KeyState[i];
						KeyState[i] = KeyState[j];
						KeyState[j] = swap;
					}
				}
			} 

			get
			{
				return keyText;
			}
		}

		/// <summary>
		/// Every state array is sized from this value when it is created and the loops index with
		/// it, so it must not change once an instance exists.
		/// </summary>
		static public long StateSize = (byte.MaxValue);
		public string InClearText
		{
			get { return clearText; }
			set
			{
				if (clearText != value)
				{
					//check if it differs from last time
					clearText = value;
				}
			}
		}		
		public string CryptedText
		{
			get { return cryptedText; }
			set
			{
				if (cryptedText != value)
				{
					//check if it differs from last time
					cryptedText = value;
				}
			}
		}

	}
}
