using FenvaVo.Silverlight.Calculator;
using Xunit;
using C = FenvaVo.Silverlight.Calculator.CalculatorCommands;

namespace FenvaVo.Tests
{
    // The calculator's arithmetic (CalculatorEngine, the base of CalculatorImpl) runs without WPF;
    // the control, its displays and its colour themes need PresentationFramework, which Mono lacks.
    public class SilverlightCalculatorTests
    {
        /// <summary>
        /// Each call starts from a new engine, so state never leaks between the expressions of one
        /// test.
        /// </summary>
        static CalculatorEngine Press(params C[] keys)
        {
            CalculatorEngine engine = new CalculatorEngine();
            Press(engine, keys);
            return engine;
        }

        /// <summary>
        /// Keys run in the given order on an existing engine, so a test can continue from the state
        /// it has just checked.
        /// </summary>
        static void Press(CalculatorEngine engine, params C[] keys)
        {
            foreach (C key in keys)
                engine.Execute(key);
        }

        [Fact]
        public void KeysComputeAndFillTheHistory()
        {
            CalculatorEngine engine = Press(C.idCommandNum1, C.idCommandNum2, C.idCommandAdd);
            Assert.Equal("12", engine.ToString());
            Assert.Equal("12", engine.GetOperand1());
            Assert.Equal("+", engine.GetLastOperation());
            // The second operand stays empty until a digit is keyed after the operation.
            Assert.Equal("", engine.GetOperand2());

            Press(engine, C.idCommandNum3, C.idCommandNum0);
            Assert.Equal("30", engine.GetOperand2());
            Assert.Equal("", engine.GetResult());

            Press(engine, C.idCommandResult);
            // GetValue gives the number as a double; ToString gives the display text.
            Assert.Equal(42.0, engine.GetValue());
            Assert.Equal("42", engine.ToString());
            Assert.Equal("42", engine.GetResult());
            Assert.Equal("12", engine.GetOperand1());
            Assert.Equal("30", engine.GetOperand2());
        }

        [Fact]
        public void OperationsChainAndEqualsRepeats()
        {
            // 2 + 3 x 4 is worked left to right, as keyed; a second '=' multiplies by 4 again.
            CalculatorEngine engine = Press(C.idCommandNum2, C.idCommandAdd, C.idCommandNum3, C.idCommandMult, C.idCommandNum4, C.idCommandResult);
            Assert.Equal("20", engine.ToString());
            Press(engine, C.idCommandResult);
            // The repeated '=' uses the last operation and second operand again: 20 × 4 = 80, and
            // the previous result becomes the first operand.
            Assert.Equal("80", engine.ToString());
            Assert.Equal("20", engine.GetOperand1());
            Assert.Equal("\u00D7", engine.GetLastOperation());

            // Without a second operand the first is used: 9 - = gives 0; 7 / 8 has a decimal result.
            Assert.Equal("0", Press(C.idCommandNum9, C.idCommandSub, C.idCommandResult).ToString());
            Assert.Equal("-3", Press(C.idCommandNum5, C.idCommandSub, C.idCommandNum8, C.idCommandResult).ToString());
            Assert.Equal("0.875", Press(C.idCommandNum7, C.idCommandDiv, C.idCommandNum8, C.idCommandResult).ToString());
            // 1/3 shows 15 significant digits.
            Assert.Equal("0.333333333333333", Press(C.idCommandNum1, C.idCommandDiv, C.idCommandNum3, C.idCommandResult).ToString());
        }

        [Fact]
        public void DivisionByZeroIsAnErrorUntilClearedOrANewNumber()
        {
            CalculatorEngine engine = Press(C.idCommandNum8, C.idCommandDiv, C.idCommandNum0, C.idCommandResult);
            Assert.True(engine.IsError());
            // The zero divisor stays in the history while the error is shown.
            Assert.Equal("0", engine.GetOperand2());

            // Operations and functions are ignored in the error state.
            Press(engine, C.idCommandAdd, C.idCommandSqrt, C.idCommandResult);
            Assert.True(engine.IsError());

            Press(engine, C.idCommandNum5);
            Assert.False(engine.IsError());
            Assert.Equal("5", engine.ToString());
            // A digit after an error starts a new number and clears the history's operation.
            Assert.Equal("", engine.GetLastOperation());

            Press(engine, C.idCommandRev);
            // Rev is the reciprocal: 1/5 = 0.2.
            Assert.Equal("0.2", engine.ToString());
            // After Clear the value is 0, and the reciprocal of 0 is an error.
            Press(engine, C.idCommandClear, C.idCommandRev);
            Assert.True(engine.IsError());
            Press(engine, C.idCommandClear);
            Assert.False(engine.IsError());
            Assert.Equal("0", engine.ToString());

            // A chained operation divides too: 6 / 0 + fails at the '+'.
            Assert.True(Press(C.idCommandNum6, C.idCommandDiv, C.idCommandNum0, C.idCommandAdd).IsError());
            // 4 with its sign changed is -4, and the square root of a negative is an error.
            Assert.True(Press(C.idCommandNum4, C.idCommandSign, C.idCommandSqrt).IsError());
        }

        [Fact]
        public void MemoryKeepsItsValueAcrossClear()
        {
            CalculatorEngine engine = Press(C.idCommandNum7, C.idCommandMemAdd, C.idCommandNum3, C.idCommandMemAdd);
            Assert.True(engine.IsMemoryUsed());
            // M+ ends the entry: the next digit starts a new number.
            Assert.Equal("3", engine.ToString());

            // Clear keeps memory, so 0 + MR gives the stored 7 + 3 = 10.
            Press(engine, C.idCommandClear, C.idCommandAdd, C.idCommandMemRead, C.idCommandResult);
            Assert.Equal("10", engine.ToString());
            Assert.True(engine.IsMemoryUsed());

            Press(engine, C.idCommandMemClear, C.idCommandMemRead);
            Assert.False(engine.IsMemoryUsed());
            Assert.Equal("0", engine.ToString());

            // Reset empties memory, which Clear does not.
            Press(engine, C.idCommandNum2, C.idCommandMemAdd, C.idCommandReset);
            Assert.False(engine.IsMemoryUsed());
        }

        [Fact]
        public void EntryTakesOnePointSignBackspaceAndFifteenDigits()
        {
            CalculatorEngine engine = Press(C.idCommandDot, C.idCommandNum5, C.idCommandDot, C.idCommandNum0, C.idCommandSign);
            // The second point is ignored, and the trailing zero is kept in the text though the
            // value is -0.5.
            Assert.Equal("-0.50", engine.ToString());
            Assert.Equal(-0.5, engine.GetValue());

            Press(engine, C.idCommandBackspace, C.idCommandBackspace, C.idCommandBackspace, C.idCommandBackspace);
            Assert.Equal("0", engine.ToString());

            engine = new CalculatorEngine();
            // Only the first 15 digits are kept; the last two nines are dropped.
            for (int i = 0; i < 17; i++)
                Press(engine, C.idCommandNum9);
            Assert.Equal(new string('9', 15), engine.ToString());
        }

        [Fact]
        public void FunctionsReplaceTheOperand()
        {
            // 200 + 10 % adds ten percent of 200.
            CalculatorEngine engine = Press(C.idCommandNum2, C.idCommandNum0, C.idCommandNum0, C.idCommandAdd, C.idCommandNum1, C.idCommandNum0, C.idCommandPercent);
            // Under '+', percent takes that share of the first operand: 10% of 200 = 20.
            Assert.Equal("20", engine.GetOperand2());
            Press(engine, C.idCommandResult);
            Assert.Equal("220", engine.ToString());

            // After '=' a function starts a new calculation from the result.
            Press(engine, C.idCommandX2);
            // 220² = 48400.
            Assert.Equal("48400", engine.ToString());
            Assert.Equal("", engine.GetResult());
            Assert.Equal("", engine.GetOperand1());

            Assert.Equal("3", Press(C.idCommandNum9, C.idCommandSqrt).ToString());
            // Under '×', percent only divides by 100: 5 × 0.1 = 0.5, not 10% of 5 used as the
            // factor.
            Assert.Equal("0.5", Press(C.idCommandNum5, C.idCommandMult, C.idCommandNum1, C.idCommandNum0, C.idCommandPercent, C.idCommandResult).ToString());
        }

        [Fact]
        public void AValueSetFromOutsideIsTheNextOperand()
        {
            CalculatorEngine engine = Press(C.idCommandNum4, C.idCommandMult);
            // The set value replaces the second operand: 4 × 2.5 = 10.
            engine.SetValue(2.5m);
            Press(engine, C.idCommandResult);
            Assert.Equal(10.0, engine.GetValue());

            engine = Press(C.idCommandNum1, C.idCommandDiv, C.idCommandNum0, C.idCommandResult);
            // Setting a value leaves the error state left by 1 / 0.
            engine.SetValue(3m);
            Assert.False(engine.IsError());
            Assert.Equal("3", engine.ToString());
        }
    }
}
