/*
 * Drives CalculatorViewModel with key presses and checks the order of evaluation and recovery from
 * division by zero.
 */
using Intuit.Dalvevik.Quaroria.UseCase.Forms.ViewModel;
using Xunit;

namespace Intuit.Dalvevik.Quaroria.UseCase.Tests
{
    public class CalculatorViewModelTests
    {
        private static void Press(CalculatorViewModel calculator, string keys)
        {
            foreach (char key in keys)
            {
                string k = key.ToString();
                // "=" calculates, the four operator signs go to EnterOperator, and every other
                // key, the decimal point included, is entered as a digit.
                if (k == "=") calculator.Calculate();
                else if ("+-*/".Contains(k)) calculator.EnterOperator(k);
                else calculator.EnterDigit(k);
            }
        }

        [Fact]
        public void OperatorsApplyLeftToRightAndDivideByZeroStartsOver()
        {
            var calculator = new CalculatorViewModel();
            Press(calculator, "12+3*2.5=");
            // Left to right, 12+3 is 15 and 15*2.5 is 37.5; with operator precedence it would be
            // 19.5.
            Assert.Equal("37.5", calculator.Display);

            Press(calculator, "/0=");
            Assert.Equal("Cannot divide by zero", calculator.Display);
            Press(calculator, "+4=");
            // After the divide-by-zero message the calculator starts over, so +4= shows 4 instead
            // of building on 37.5.
            Assert.Equal("4", calculator.Display);
        }
    }
}
