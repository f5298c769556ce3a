/*
 * These tests drive one CalcResult through scripted key sequences and check the display string it
 * returns. Press turns each token into the matching CalcResult call and hands back the last
 * display it saw. Inside a test, calls share state and run in order, so many asserts continue from
 * the previous one instead of starting fresh.
 */
using System.Globalization;
using Xunit;

namespace Calculator.Tests
{
	public class CalcResultTests
	{
		/// <summary>
		/// xUnit builds a new test class instance for each test method, so every test starts with a
		/// fresh calculator.
		/// </summary>
		private CalcResult calc = new CalcResult();

		/// <summary>
		/// Presses space-separated keys as MainCalcWnd.Button_Click does and returns the display.
		/// A key of several digits is typed one digit at a time.
		/// </summary>
		private string Press(string keys)
		{
			string display = "";
			// Operator keys, M+ and M- do not change the display, so after them Press returns the
			// display from an earlier key.
			foreach (string key in keys.Split(' '))
			{
				switch (key)
				{
					case "+": case "-": case "*": case "/":
						calc.Calculate(key[0]);
						break;
					case "=":
						display = calc.EqualKeyPressed();
						break;
					case "%":
						display = calc.Percent();
						break;
					case "sqrt":
						display = calc.SquareRoot();
						break;
					case "+/-":
						display = calc.ChangeSign();
						break;
					case "M+":
						calc.MemoryPlus();
						break;
					case "M-":
						calc.MemoryMinus();
						break;
					case "MRC":
						display = calc.MemoryMRC();
						break;
					case "C":
						display = calc.Clear();
						break;
					// Any other token, including "." and numbers with several digits, is typed one
					// character at a time, so "1.5" sends '1', '.' and '5'.
					default:
						foreach (char digit in key)
							display = calc.KeyPressed(digit);
						break;
				}
			}
			return display;
		}

		[Fact]
		public void NumberEntry()
		{
			Assert.Equal("5.", Press("0 0 5"));
			Assert.Equal("0.52", Press("C . 5 . 2"));
			// Only nine digits are expected to be kept, so the tenth digit of "1234567891" is
			// dropped.
			Assert.Equal("123456789.", Press("C 1234567891"));
			Assert.Equal("1.23456789", Press("C 1.234567891"));
		}

		/// <summary>
		/// Multiplication and division are expected to bind tighter than addition and subtraction,
		/// so "2 + 3 * 4" gives 14, not 20; a second "=" does not repeat the last operation.
		/// </summary>
		[Theory]
		[InlineData("2 + 3 * 4 =", "14.")]
		[InlineData("2 * 3 + 4 * 5 =", "26.")]
		[InlineData("1 - 2 - 3 =", "-4.")]
		[InlineData("1 / 3 =", "0.33333333")]
		[InlineData("2 + 3 = =", "5.")]
		[InlineData("2 - 3 * 4 + 5 =", "-5.")]
		[InlineData("2 - 3 * 4 - 5 =", "-15.")]
		[InlineData("2 * 3 - 4 * 5 - 6 =", "-20.")]
		[InlineData("2 - 6 / 3 - 1 =", "-1.")]
		[InlineData("5 - 1 * 2 - 3 - 4 =", "-4.")]
		[InlineData("2 * 3 * 4 - 5 - 6 =", "13.")]
		[InlineData("2 + 3 * 4 + 5 * 6 =", "44.")]
		[InlineData("1 / 100000 = + 1 =", "1.00001")]
		public void Arithmetic(string keys, string display)
		{
			Assert.Equal(display, Press(keys));
		}

		[Fact]
		public void CommaLocale()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// Under de-DE the input still uses '.', and the display is expected to show "2.5"
				// rather than the culture's comma.
				Assert.Equal("2.5", Press("1.5 + 1 ="));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void ErrorStates()
		{
			Assert.Equal("Divide by zero", Press("1 / 0 ="));
			Assert.Equal("Divide by zero", Press("5"));
			Assert.Equal("Divide by zero", Press("+ 2 ="));
			Assert.Equal("Divide by zero", Press("C 1 / 0 + 2 ="));

			Assert.Equal("Out of range", Press("C 99999 * 99999 ="));
			Assert.Equal("Out of range", Press("5"));
			Assert.Equal("Out of range", Press("C 99999 +/- * 99999 ="));

			Assert.Equal("4.", Press("C 2 + 2 ="));
		}

		[Fact]
		public void SquareRoot()
		{
			Assert.Equal("1.4142136", Press("2 sqrt"));
			Assert.Equal("3.", Press("C 4 + 5 = sqrt"));
			Assert.Equal("Root of -ve", Press("C 9 +/- sqrt"));
			Assert.Equal("Root of -ve", Press("4 + 5 ="));
		}

		[Fact]
		public void Percent()
		{
			Assert.Equal("0.", Press("10 %"));
			// 10 % of the pending 200 is 20, and "=" then adds it to give 220.
			Assert.Equal("20.", Press("C 200 + 10 %"));
			Assert.Equal("220.", Press("="));
		}

		[Fact]
		public void ChangeSign()
		{
			Assert.Equal("-5.", Press("5 +/-"));
			Assert.Equal("5.", Press("+/-"));
			Assert.Equal("-4.", Press("C 2 + 3 = +/- + 1 ="));
		}

		[Fact]
		public void Memory()
		{
			Assert.Equal("2.", Press("3 M+ 1 M- MRC"));
			// A second MRC in a row is expected to clear memory, so it shows 0 and GetMemory
			// returns 0.
			Assert.Equal("0.", Press("MRC"));
			Assert.Equal(0, calc.GetMemory());

			Assert.Equal("6.", Press("C 3 M+ MRC M+ MRC"));
			Assert.Equal("11.", Press("2 + 3 = M+ MRC"));
			// C keeps memory, and M+ on an out-of-range result leaves it at 11.
			Assert.Equal("11.", Press("C 999999999 + 1 = M+ MRC"));
			// A recalled memory value can act as the second operand: 2 + 11 = 13.
			Assert.Equal("13.", Press("C 2 + MRC ="));
			Assert.Equal("12.", Press("C 2 + 3 = MRC + 1 ="));
		}

		[Fact]
		public void Clear()
		{
			Assert.Equal("0.", Press("2 + 3 C"));
			Assert.Equal("4.", Press("4 ="));
			// The second C drops the 5, so the sum becomes 0 + 2.
			Assert.Equal("2.", Press("C 5 C + 2 ="));
		}
	}
}
