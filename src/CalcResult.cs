/*
 * Holds the state of a pocket-style calculator and turns each key press into the text to show.
 * Digits build an entry string, Calculate folds it into two operand slots with two pending
 * operators so that * and / are done before + and -, and EqualKeyPressed resolves what is pending
 * into a result kept in m_LastResult. Right after equals, Calculate, the memory keys, square root
 * and sign change take that result as their operand. An error code, once set, blocks digits and
 * equals until Clear, and a second MRC in a row clears the memory.
 */
using System;
using System.Globalization;

namespace Calculator
{
	public class CalcResult
	{
		/// <summary>
		/// Index 0 is the running left value; index 1 is the middle operand kept while two
		/// operators are pending, as the 3 in 2 + 3 * 4.
		/// </summary>
		private double[] m_dInput = new double[2];
		/// <summary>
		/// Pending operators, '0' when empty; slot 1 is read only when m_OprLevel is 2.
		/// </summary>
		private char[] m_Opration = new char[2];
		private double m_Memory;
		private string m_InputString;
		private string m_LastResult;
		/// <summary>
		/// Counts pending operators, from 0 to 2; it reaches 2 when Calculate gets an operator
		/// other than + or - at level 1.
		/// </summary>
		private ushort m_OprLevel;
		/// <summary>
		/// Last operator passed to Calculate, '=' right after a result, '0' otherwise; while it is
		/// '=' the next operation reads m_LastResult instead of the entry.
		/// </summary>
		private char m_LastOpration;
		/// <summary>
		/// When true, the next digit replaces the entry instead of extending it.
		/// </summary>
		private bool m_bReadyToRest;
		/// <summary>
		/// 1 means divide by zero, 2 means out of range and 3 means the root of a negative number.
		/// While one is set, digits and equals return the error text, and only Clear resets it.
		/// </summary>
		private int m_nError;
		/// <summary>
		/// Counts MRC presses in a row; most other operations set it back to 0.
		/// </summary>
		private int m_nMRCpressed;

		/// <summary>
		/// Divisors whose magnitude is at most this are treated as zero and set error 1.
		/// </summary>
		private const double dSmallestNumber = 0.00000000001;
		/// <summary>
		/// Results whose magnitude is above this value are rejected as out of range.
		/// </summary>
		private const double dMaximumNumber = 999999999.0;

		public CalcResult()
		{
			m_dInput[0] = 0.0;
			m_dInput[1] = 0.0;
			m_Opration[0] = '0';
			m_Opration[1] = '0';
			m_OprLevel = 0;
			m_LastOpration = '0';
			m_bReadyToRest = true;
			m_LastResult = "";
			m_nError = 0;
			m_Memory = 0.0;
			m_nMRCpressed = 0;
		}

		public string MemoryMRC()
		{
			// The value shown becomes the entry, so the next operator or equals works on it.
			m_InputString = "";
			m_LastOpration = '0';
			m_bReadyToRest = true;

			// With memory at zero the press count is left unchanged, so this path never clears
			// anything.
			if ( m_Memory == 0 )
				return "0.";

			m_nMRCpressed++;
			// The first press shows memory in G8 form with a dot added, e.g. 42 shows as "42.",
			// and loads it as the entry.
			if(m_nMRCpressed == 1)
			{
				string temp = String.Format(CultureInfo.InvariantCulture, "{0:G8}", m_Memory);
				int p;

				m_InputString = temp;
 
				p = temp.IndexOf('.');
				if(p == -1 )
					temp += ".";
		
				return temp;
			}

			// Second MRC clears memory
			m_nMRCpressed = 0;
			m_Memory = 0;
			return "0.";
		}

		public double GetMemory()
		{
			return m_Memory;
		}

		public void MemoryPlus()
		{
			double temp;

			if ( m_nError != 0 )
				return;

			m_nMRCpressed = 0;

			if ( m_InputString == null || m_InputString.Length == 0 )
				temp = 0;
			else
				temp = Convert.ToDouble(m_InputString, CultureInfo.InvariantCulture);

			// Right after equals the entry still holds the last typed operand, so the result is
			// read from m_LastResult instead.
			if ( m_LastOpration == '=' )
				temp = Convert.ToDouble(m_LastResult, CultureInfo.InvariantCulture);

			m_Memory += temp;
			m_bReadyToRest = true;
		}

		/// <summary>
		/// Picks its operand as MemoryPlus does and subtracts it from memory.
		/// </summary>
		public void MemoryMinus()
		{
			double temp ;

			if ( m_nError != 0 )
				return;

			m_nMRCpressed = 0;

			if ( m_InputString == null || m_InputString.Length == 0 )
				temp = 0;
			else
				temp = Convert.ToDouble(m_InputString, CultureInfo.InvariantCulture);

			if ( m_LastOpration == '=' )
				temp = Convert.ToDouble(m_LastResult, CultureInfo.InvariantCulture);

			m_Memory -= temp;
			m_bReadyToRest = true;
		}

		/// <summary>
		/// Appends one key to the entry and returns the display text, which always carries a dot,
		/// e.g. "7." for 7. While an error is set it returns the error text and changes nothing.
		/// </summary>
		public string KeyPressed(char Key)
		{
			int nPosDot;
			int nLen;

			if ( m_nError == 1 )
				return("Divide by zero");

			if ( m_nError == 2 )
				return("Out of range");

			if ( m_nError == 3 )
				return("Root of -ve");

			m_nMRCpressed = 0;
			// After an operator, equals, a memory key, square root or Clear, the first digit
			// replaces the entry.
			if ( m_bReadyToRest )
				m_InputString = "";

			m_bReadyToRest = false;
			m_LastOpration = '0';
		
			nLen = m_InputString.Length;
			nPosDot = m_InputString.IndexOf('.');

			// A second dot is dropped, a leading 0 is dropped, and the entry stops at 9 characters
			// without a dot or 10 with one: "12345678" takes a dot to give "12345678." and then
			// one more digit, while "123456789" takes neither. A '-' from ChangeSign counts toward
			// the length.
			if ( nPosDot == -1 || Key != '.')
				if ( nLen < 10 )
					if( nLen != 0 || Key != '0' )
						if ( nPosDot != -1 || nLen < 9 )
						{
							// Add the Input String with the pressed key.
							if ( nLen == 0 && Key == '.')
								m_InputString = "0.";
							else
								m_InputString += Key;
						}

			if ( m_InputString.Length == 0 )
				return "0.";

			nPosDot = m_InputString.IndexOf('.');
			if( nPosDot == -1 )
				return m_InputString + '.';

			return m_InputString;
		}

		/// <summary>
		/// Resolves the pending operators into one value, checks its range and formats it. Example:
		/// 2 + 3 * 4 leaves 2 and 3 in the slots with '+' and '*' pending; equals with entry 4
		/// gives 3 * 4 = 12 in slot 1, then 2 + 12 = 14, shown as "14.".
		/// </summary>
		public string EqualKeyPressed()
		{
			double temp;

			if ( m_nError == 1 )
				return("Divide by zero");

			if ( m_nError == 2 )
				return("Out of range");

			if ( m_nError == 3 )
				return("Root of -ve");

			m_nMRCpressed = 0;
			// Return the current value on screen if no opration in pending
			if ( m_OprLevel == 0 )
			{
				int nPosDot;

				// A second equals with nothing pending shows the last result again.
				if ( m_LastOpration == '=' )
					m_InputString = m_LastResult;

				if ( m_InputString == null || m_InputString.Length == 0 )
					return "0.";

				nPosDot = m_InputString.IndexOf('.');
				if( nPosDot == -1 )
					return m_InputString + '.';

				return m_InputString;
			}

			// Convert the string into double
			if ( m_InputString == null || m_InputString.Length == 0 )
				temp = 0 ;
			else
				temp = Convert.ToDouble(m_InputString, CultureInfo.InvariantCulture);

			// if any opration in pending
			if ( m_OprLevel == 1 )
				m_dInput[1] = temp;

			// Level 2 is reduced to level 1, so the switch below needs only slot 0's operator and
			// slot 1's value.
			if ( m_OprLevel == 2 )
			{
				// a pending * or / in the first slot is done first
				if ( m_Opration[0] == '*' )
				{
					// Example: 2 * 3 / 4 gives 6 here, slot 1 takes 4 and '/' moves into slot 0,
					// so the switch yields 1.5.
					m_dInput[0] *= m_dInput[1];
					m_dInput[1] = temp;
					m_OprLevel = 1;
					m_Opration[0] = m_Opration[1];
				}
				else if ( m_Opration[0] == '/' )
				{
					if ( Math.Abs(m_dInput[1]) > dSmallestNumber )
					{
						m_dInput[0] /= m_dInput[1];
						m_dInput[1] = temp;
						m_OprLevel = 1;
						m_Opration[0] = m_Opration[1];
					}
					else
					{
						m_nError = 1;
						return("Divide by zero");
					}
				}
				else if ( m_Opration[1] == '*' )
				{
					m_dInput[1] *= temp;
					m_OprLevel = 1;
				}
				else if ( m_Opration[1] == '/' )
				{
					if ( Math.Abs(temp) > dSmallestNumber )
					{
						m_dInput[1] /= temp;
						m_OprLevel = 1;
					}
					else
					{
						m_nError = 1;
						return("Divide by zero");
					}
				}
				else if ( m_Opration[1] == m_Opration[0] )
				{
					// Both are + or - here. Under a '-' in slot 0, slot 1 holds what is subtracted,
					// so a term of the same sign adds to it.
					m_dInput[1] += temp;
					m_OprLevel = 1;
				}
				else
				{
					m_dInput[1] -= temp;
					m_OprLevel = 1;
				}
			}
			// Do the final calculation
			switch ( m_Opration[0] )
			{
				case '*':
					m_dInput[0] *= m_dInput[1];
					break;
				case '/':
					if ( Math.Abs(m_dInput[1]) > dSmallestNumber )
						m_dInput[0] /= m_dInput[1];
					else
					{
						m_nError = 1;
						return("Divide by zero");
					}
					break;
				case '+':
					m_dInput[0] += m_dInput[1];
					break;
				case '-':
					m_dInput[0] -= m_dInput[1];
					break;
				default:
					break;
				}
			
			// The range is checked only at equals.
			if ( Math.Abs(m_dInput[0]) > dMaximumNumber )
			{
				m_nError = 2;
				return("Out of range");
			}

			// Create the result in a string
			string cmpressedStr;
			int PosDot;

			// G8 keeps at most eight significant digits, and the dot is added so the display
			// always shows one, e.g. 14 becomes "14.".
			cmpressedStr = String.Format(CultureInfo.InvariantCulture, "{0:G8}", m_dInput[0]);
        
			PosDot = cmpressedStr.IndexOf('.');
			if ( PosDot == -1 )
          				cmpressedStr = cmpressedStr + '.';

			int nLen;
			// Drops the last character while the last two are both '0'; text ending in the added
			// dot or a nonzero digit passes unchanged. The string has at least two characters
			// here, since text without a dot got one appended.
			while (true)
			{	
				nLen = cmpressedStr.Length;
				if ( cmpressedStr[nLen-1] == '0' && cmpressedStr[nLen-2] == '0' )
					cmpressedStr = cmpressedStr.Substring(0, nLen - 1);
				else
					break;
			}
		
			// ClearData empties the slots and sets m_bReadyToRest, so the next digit starts fresh,
			// while an operator continues from m_LastResult.
			ClearData();
			m_LastOpration = '=';
			// The stored result drops the display dot, so that a result such as "1E-05" parses
			// again on the next key.
			m_LastResult = cmpressedStr.TrimEnd('.');

			return cmpressedStr;
		}

		/// <summary>
		/// Unlike ClearData it also resets the error code and the entry; memory is kept.
		/// </summary>
		public string Clear()
		{
			ClearData();
			m_nError = 0;
			m_InputString = "";
			return( "0.");
		}

		private void ClearData()
		{
			m_dInput[0] = 0.0;
			m_dInput[1] = 0.0;
			m_Opration[0] = '0';
			m_Opration[1] = '0';
			m_OprLevel = 0;
			m_LastOpration = '0';
			m_bReadyToRest = true;
			m_LastResult = "";
			m_nMRCpressed = 0;
		}

		/// <summary>
		/// Turns the entry into a percentage of the operand in the slot of the last pending
		/// operator. Example: 200 + 10 gives 200 * 10 / 100 = 20, which becomes the entry, so
		/// equals then shows 220. With nothing pending or an empty entry it returns "0." and
		/// changes nothing.
		/// </summary>
		public string Percent()
		{
			if(	m_InputString == null || m_InputString.Length == 0 || m_OprLevel == 0 )
				return( "0.");
       
			m_nMRCpressed = 0;
			double temp = Convert.ToDouble(m_InputString, CultureInfo.InvariantCulture);
			// At level 2 the base is slot 1, e.g. 5 + 40 * 50 takes 50 percent of 40, giving 20.
			double dpercentage = ( m_dInput[m_OprLevel-1] * temp ) / 100;

			m_InputString = String.Format(CultureInfo.InvariantCulture, "{0:G8}", dpercentage);

			string cmStr = m_InputString;
			int PosDot;

			PosDot = cmStr.IndexOf('.');
			if ( PosDot == -1 )
				cmStr = cmStr+'.';

			return cmStr;
		}

		/// <summary>
		/// Replaces the entry, or right after equals the stored result, with its square root; a
		/// leading '-' sets error 3 instead. Updating m_LastResult lets an operator that follows
		/// take the root.
		/// </summary>
		public string SquareRoot()
		{
			m_nMRCpressed = 0;
			
			if (m_LastOpration == '=' )
			{
				m_InputString = m_LastResult;
			}

			if ( m_InputString == null || m_InputString.Length == 0 )
				return "0.";
		
			if(m_InputString[0] == '-')
			{
				m_nError = 3;
				return "Root of -ve";
			}

			double temp = Convert.ToDouble(m_InputString, CultureInfo.InvariantCulture);
			temp = Math.Sqrt(temp);

			m_InputString = String.Format(CultureInfo.InvariantCulture, "{0:G8}", temp);

			if ( m_LastOpration == '=' )
			{
				m_LastResult = m_InputString;
			}

			string cmStr = m_InputString;
			int PosDot;

			PosDot = cmStr.IndexOf('.');
			if ( PosDot == -1 )
				cmStr = cmStr+'.';

			m_bReadyToRest = true;
			return cmStr;

		}

		/// <summary>
		/// Toggles a leading '-' on the entry text, and on the stored result right after equals,
		/// without parsing it, e.g. "12.5" becomes "-12.5" and back.
		/// </summary>
		public string ChangeSign()
		{
			m_nMRCpressed = 0;
			
			if (m_LastOpration == '=' )
			{
				m_InputString = m_LastResult;
			}

			if ( m_InputString == null || m_InputString.Length == 0 )
				return "0.";

			if ( m_InputString.Length != 0 )
			{
				if(m_InputString[0] == '-')
					m_InputString = m_InputString.Substring(1);
				else
					m_InputString = "-" + m_InputString;
        
			
				if (m_LastOpration == '=' )
				{
					m_LastResult = m_InputString;
				}
			}

			string cmpressedStr = m_InputString;
			int PosDot;

			PosDot = cmpressedStr.IndexOf('.');
			if( PosDot == -1)
				cmpressedStr = cmpressedStr + '.';

			return cmpressedStr;

		}

		/// <summary>
		/// Takes the entry, or the last result right after equals, as the operand before the new
		/// operator and folds what it can. Nothing is returned, so a divide-by-zero set here shows
		/// at the next digit or equals.
		/// </summary>
		public void Calculate(char Opration)
		{
			double temp;

			if ( m_nError != 0 )
				return;

			m_nMRCpressed = 0;
			
			if ( m_LastOpration == '=' )
			{
				m_InputString = m_LastResult;
			}

			if ( m_InputString == null || m_InputString.Length == 0 )
				temp = 0;
			else
				temp = Convert.ToDouble(m_InputString, CultureInfo.InvariantCulture);

			if ( m_OprLevel == 0 )
			{
				m_dInput[0] = temp;
				m_Opration[0] = Opration;
				m_OprLevel = 1;
			}
			else if ( m_OprLevel == 1 )
			{
				// A + or - at level 1 folds slot 0 at once, e.g. 5 + 3 - leaves 8 with '-'
				// pending.
				if ( Opration == '+'  || Opration == '-' )
				{
					if	   ( m_Opration[0] == '+' )
						m_dInput[0] += temp;
					else if	( m_Opration[0] == '-' )
						m_dInput[0] -= temp;
					else if	( m_Opration[0] == '*' )
						m_dInput[0] *= temp;
					else 
					{
						if ( Math.Abs(temp) > dSmallestNumber )
							m_dInput[0] /= temp;
						else
						{
							m_nError = 1;
							return;
						}
					}
					m_Opration[0] = Opration;
				}
				else
				{
					// A * after a pending * also comes here; level 2 then does slot 0 first,
					// keeping * and / left to right, e.g. 2 * 3 * 4 gives 24.
					m_OprLevel = 2;
					m_dInput[1] = temp;
					m_Opration[1] = Opration;
				}
			}
			else if	(m_OprLevel == 2)
			{
				if	( m_Opration[0] == '*' || m_Opration[0] == '/' )
				{
					if ( m_Opration[0] == '*' )
						m_dInput[0] *= m_dInput[1];
					else
					{
						if ( Math.Abs(m_dInput[1]) > dSmallestNumber )
							m_dInput[0] /= m_dInput[1];
						else
						{
							m_nError = 1;
							return;
						}
					}
           
					m_dInput[1] = temp;          
					m_Opration[0] = m_Opration[1];
					m_Opration[1] = Opration;
				}
				else if	( m_Opration[1] == '*' || m_Opration[1] == '/' )
				{
					if ( m_Opration[1] == '*' )
						m_dInput[1] *= temp;
					else
					{
						if ( Math.Abs(temp) > dSmallestNumber )
							m_dInput[1] /= temp;
						else
						{
							m_nError = 1;
							return;
						}
					}
					m_Opration[1] = Opration;
				}
				else
				{
					// Both pending operators are + or -, so slot 1 is folded into slot 0 with slot 0's
					// sign, and the new operand and operator shift into slot 1. A later * or / then
					// takes only the new operand.
					if	( m_Opration[0] == '+' )
						m_dInput[0] += m_dInput[1];
					else
						m_dInput[0] -= m_dInput[1];

					m_dInput[1] = temp;
					m_Opration[0] = m_Opration[1];
					m_Opration[1] = Opration;
				}
			}

			m_LastOpration = Opration;
			m_bReadyToRest = true;
		}
	}
}
