using System;
using System.Globalization;

namespace FenvaVo.Silverlight.Calculator
{
    /// <summary>
    /// The arithmetic of the calculator's engine: the number being entered, the pending operation
    /// with its operands, the memory and the error state, and their texts for the displays.
    /// </summary>
    public class CalculatorEngine
    {
        // Digits kept in an entered number; results are shown with as many significant digits.
        private const int MaxDigits = 15;

        public CalculatorEngine()
        {
            Clear();
        }

        /// <summary>
        /// Carries out a key's command.
        /// </summary>
        public void Execute(CalculatorCommands command)
        {
            bool isEntry = command >= CalculatorCommands.idCommandNum1 && command <= CalculatorCommands.idCommandDot;
            // In the error state only digits (which start anew) and the clearing keys act.
            if (_error && !isEntry && command != CalculatorCommands.idCommandClear && command != CalculatorCommands.idCommandReset)
            {
                return;
            }

            try
            {
                switch (command)
                {
                    case CalculatorCommands.idCommandNum0:
                        AddChar('0');
                        break;
                    case CalculatorCommands.idCommandDot:
                        AddChar('.');
                        break;
                    case CalculatorCommands.idCommandBackspace:
                        Backspace();
                        break;
                    case CalculatorCommands.idCommandReset:
                        Clear();
                        _memory = 0;
                        _memoryUsed = false;
                        break;
                    case CalculatorCommands.idCommandClear:
                        Clear();
                        break;
                    case CalculatorCommands.idCommandMemClear:
                        _memory = 0;
                        _memoryUsed = false;
                        break;
                    case CalculatorCommands.idCommandMemRead:
                        SetInput(_memory);
                        break;
                    case CalculatorCommands.idCommandMemAdd:
                        _memory += _value;
                        _memoryUsed = true;
                        _entry = null;
                        break;
                    case CalculatorCommands.idCommandSign:
                        if (_entry == null)
                        {
                            SetInput(-_value);
                        }
                        else if (_value != 0)
                        {
                            _entry = _entry.StartsWith("-") ? _entry.Substring(1) : "-" + _entry;
                            _value = -_value;
                        }
                        break;
                    case CalculatorCommands.idCommandAdd:
                    case CalculatorCommands.idCommandSub:
                    case CalculatorCommands.idCommandMult:
                    case CalculatorCommands.idCommandDiv:
                        Operation(command);
                        break;
                    case CalculatorCommands.idCommandRev:
                        SetInput(1 / _value);
                        break;
                    case CalculatorCommands.idCommandPercent:
                        // A percentage of the first operand for + and -, else a fraction of one hundred.
                        bool ofOperand = !_evaluated && (_operation == CalculatorCommands.idCommandAdd || _operation == CalculatorCommands.idCommandSub);
                        SetInput(ofOperand ? _operand1 * _value / 100 : _value / 100);
                        break;
                    case CalculatorCommands.idCommandX2:
                        SetInput(_value * _value);
                        break;
                    case CalculatorCommands.idCommandSqrt:
                        // The square root of a negative number is NaN, whose conversion throws.
                        SetInput((decimal)Math.Sqrt((double)_value));
                        break;
                    case CalculatorCommands.idCommandResult:
                        Result();
                        break;
                    default:
                        if (command >= CalculatorCommands.idCommandNum1 && command <= CalculatorCommands.idCommandNum9)
                        {
                            AddChar((char)('1' + (command - CalculatorCommands.idCommandNum1)));
                        }
                        break;
                }
            }
            catch (ArithmeticException)
            {
                // Division by zero, overflow and roots of negative numbers.
                _error = true;
            }
        }

        public double GetValue()
        {
            return (double)_value;
        }

        /// <summary>
        /// A value set from outside replaces the number being entered.
        /// </summary>
        public void SetValue(decimal value)
        {
            if (_error)
            {
                Clear();
            }
            SetInput(value);
        }

        public bool IsError()
        {
            return _error;
        }

        public bool IsMemoryUsed()
        {
            return _memoryUsed;
        }

        /// <summary>
        /// The text of the display: the number as typed, or else the current value.
        /// </summary>
        public override string ToString()
        {
            return _entry ?? Format(_value);
        }

        public string GetResult()
        {
            return _result;
        }

        public string GetOperand1()
        {
            return _operation == CalculatorCommands.idCommandNone ? "" : Format(_operand1);
        }

        public string GetOperand2()
        {
            if (_evaluated)
            {
                return Format(_operand2);
            }
            return _operation != CalculatorCommands.idCommandNone && _pendingInput ? ToString() : "";
        }

        public string GetLastOperation()
        {
            switch (_operation)
            {
                case CalculatorCommands.idCommandAdd:
                    return "+";
                case CalculatorCommands.idCommandSub:
                    return "-";
                case CalculatorCommands.idCommandMult:
                    return "\u00D7";
                case CalculatorCommands.idCommandDiv:
                    return "\u00F7";
            }
            return "";
        }

        // Clears the calculation and the error; the memory stays.
        private void Clear()
        {
            _value = 0;
            _entry = null;
            _operand1 = 0;
            _operand2 = 0;
            _operation = CalculatorCommands.idCommandNone;
            _result = "";
            _evaluated = false;
            _pendingInput = false;
            _error = false;
        }

        // A digit or the decimal point typed; after a result it starts a new calculation.
        private void AddChar(char c)
        {
            if (_error)
            {
                Clear();
            }
            if (_evaluated)
            {
                ClearExpression();
            }
            if (_entry == null)
            {
                _entry = "0";
            }

            if (c == '.')
            {
                if (_entry.IndexOf('.') < 0)
                {
                    _entry += ".";
                }
            }
            else if (CountDigits(_entry) < MaxDigits)
            {
                _entry = (_entry == "0" ? "" : _entry == "-0" ? "-" : _entry) + c;
            }

            _value = decimal.Parse(_entry, NumberStyles.Number, CultureInfo.InvariantCulture);
            _pendingInput = true;
        }

        private void Backspace()
        {
            if (_entry == null)
            {
                return;
            }

            _entry = _entry.Substring(0, _entry.Length - 1);
            if (_entry.Length == 0 || _entry == "-")
            {
                _entry = "0";
            }
            _value = decimal.Parse(_entry, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        // A finished number (a function's result, the memory, a value set from outside) as the input.
        private void SetInput(decimal value)
        {
            if (_evaluated)
            {
                ClearExpression();
            }
            _value = value;
            _entry = null;
            _pendingInput = true;
        }

        // An operation key: a pending operation with its second operand is computed first.
        private void Operation(CalculatorCommands operation)
        {
            if (_operation != CalculatorCommands.idCommandNone && !_evaluated && _pendingInput)
            {
                _operand2 = _value;
                _value = Compute(_operand1, _operation, _value);
            }

            _operand1 = _value;
            _operand2 = 0;
            _operation = operation;
            _result = "";
            _evaluated = false;
            _pendingInput = false;
            _entry = null;
        }

        // '=': without a second operand the first is used again; a repeated '=' repeats the last operation.
        private void Result()
        {
            _entry = null;
            if (_operation == CalculatorCommands.idCommandNone)
            {
                return;
            }

            if (_evaluated)
            {
                _operand1 = _value;
            }
            else
            {
                _operand2 = _value;
            }

            _value = Compute(_operand1, _operation, _operand2);
            _result = Format(_value);
            _evaluated = true;
            _pendingInput = false;
        }

        private void ClearExpression()
        {
            _operation = CalculatorCommands.idCommandNone;
            _operand1 = 0;
            _operand2 = 0;
            _result = "";
            _evaluated = false;
        }

        private static decimal Compute(decimal operand1, CalculatorCommands operation, decimal operand2)
        {
            switch (operation)
            {
                case CalculatorCommands.idCommandAdd:
                    return operand1 + operand2;
                case CalculatorCommands.idCommandSub:
                    return operand1 - operand2;
                case CalculatorCommands.idCommandMult:
                    return operand1 * operand2;
                default:
                    return operand1 / operand2;
            }
        }

        private static int CountDigits(string text)
        {
            int count = 0;
            foreach (char c in text)
            {
                if (char.IsDigit(c))
                {
                    count++;
                }
            }
            return count;
        }

        private static string Format(decimal value)
        {
            return value.ToString("G" + MaxDigits, CultureInfo.InvariantCulture);
        }


        private decimal _value;
        // The number as typed, null once it is finished.
        private string _entry;
        private decimal _operand1;
        private decimal _operand2;
        private CalculatorCommands _operation;
        private string _result;
        // The last key was '=' (or a repeat of it).
        private bool _evaluated;
        // A second operand was given after the operation key.
        private bool _pendingInput;
        private bool _error;
        private decimal _memory;
        private bool _memoryUsed;
    }
}
