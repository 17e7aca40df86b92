/*
 * Shortens numbers by powers of 1000 and appends the name of the matching NumberFormatSymbol
 * value. The constructor counts the enum's names to bound how many powers are tried, and
 * ReduceNumber tries them from the largest down.
 */
using System;
using UnityEngine;

public class NumberFormatter
{
    private int maxIterations;

    public NumberFormatter()
    {
        // One less than the name count, leaving out NONE. ReduceNumber casts power i straight to
        // enum value i, so value i must stand for a factor of 1000 to the power i.
        this.maxIterations = Enum.GetNames(typeof(NumberFormatSymbol)).Length - 1;
    }

    public string[] Format(float[] numbers)
    {
        var numberCount = numbers.Length;
        var formattedNumbers = new string[numberCount];

        for (var index = 0; index < numberCount; index++)
        {
            formattedNumbers[index] = Format(numbers[index]);
        }

        return formattedNumbers;
    }

    public string Format(float number)
    {
        NumberFormatSymbol formatSymbol;
        var reducedNumber = ReduceNumber(number, maxIterations, out formatSymbol);

        // Example: 2500 reduces to 2.5 with enum value 1, giving 2.5 followed by that value's
        // name. The float keeps its default formatting, so 1234 gives 1.234 plus the name.
        var formattedNumber = reducedNumber + (formatSymbol != NumberFormatSymbol.NONE ? formatSymbol.ToString() : string.Empty);

        return formattedNumber;
    }

    private float ReduceNumber(float rawNumber, int thousandIterations, out NumberFormatSymbol formatSymbolOutput)
    {
        var reducedNumber = rawNumber;
        var formatSymbol = NumberFormatSymbol.NONE;

        for (var index = thousandIterations; index > 0; index--)
        {
            var factorPower = (int)Mathf.Pow(1000, index);

            reducedNumber = rawNumber / factorPower;
            if (reducedNumber >= 1)
            {
                formatSymbol = (NumberFormatSymbol)index;
                break;
            }

            // Numbers below 1000, zero and negatives never pass the test, so they come back
            // unchanged with NONE.
            reducedNumber = rawNumber;
        }

        formatSymbolOutput = formatSymbol;

        return reducedNumber;
    }
}
