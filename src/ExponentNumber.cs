/*
 * Stores large values as a mantissa times a power of ten. Every setter and operation ends in
 * CalculateExponent, which keeps the mantissa in [1, 10) while the exponent is above zero. Add and
 * subtract line the two exponents up, work on the mantissas and then renormalize. GetString
 * formats by exponent size, and the comparisons rely on both sides being normalized.
 */
using System;
using UnityEngine;

[Serializable]
public class ExponentNumber
{
    [SerializeField]
    private float number;

    [SerializeField]
    private int exponent;

    /// <summary>
    /// Largest exponent gap at which two values are still combined digit by digit.
    /// </summary>
    private int maxExponentDifference = 9;
    public float exponentPrintLimit = 9;

    private string niceString;

    public enum Operation
    {
        Add,
        Subtract
    }

    //************************
    //Getters
    //************************
    public float GetNumber()
    {
        return number;
    }

    public int GetExponent()
    {
        return exponent;
    }

    //***********************
    //Setters
    //***********************
    public void Init(int exponentPrintLimitRef)
    {
        exponentPrintLimit = exponentPrintLimitRef;
    }

    public void SetNumber(float newNumber)
    {
        SetNumberWithExponent(newNumber, 0);
    }

    public void SetNumberWithExponent(float newNumber, int newExponent)
    {
        number = newNumber;
        exponent = newExponent;
        CalculateExponent();
    }

    public void SetWithExponentNumber(ExponentNumber exponentNumber)
    {
        number = exponentNumber.GetNumber();
        exponent = exponentNumber.GetExponent();
        CalculateExponent();
    }

    //************************
    //Set Functions
    //************************
    public void CalculateExponent()
    {
        // Moves digits into the exponent until the mantissa is below 10, e.g. 1234 with exponent 0
        // becomes 1.234 with exponent 3.
        while (number >= 10f)
        {
            exponent += 1;
            number /= 10f;
        }

        // Pulls digits back out of the exponent while the mantissa is below 1, but never takes the
        // exponent under zero, so values below 1 keep exponent 0; e.g. 0.5 with exponent 2 becomes
        // 5 with exponent 1.
        while (number < 1f && exponent > 0)
        {
            exponent -= 1;
            number *= 10f;
        }
    }

    public void Copy(ExponentNumber exponentNumber)
    {
        SetNumberWithExponent(exponentNumber.GetNumber(), exponentNumber.GetExponent());
    }

    //************************************
    //Operation Functions
    //************************************
    public void Add(float addNumber)
    {
        OperationWithoutExponent(addNumber, Operation.Add);
    }

    public void AddWithExponent(float addNumber, int addExponent)
    {
        OperationWithExponent(addNumber, addExponent, Operation.Add);
    }

    public void Subtract(float subtractNumber)
    {
        OperationWithoutExponent(subtractNumber, Operation.Subtract);
    }

    public void SubtractWithExponent(float subtractNumber, int subtractExponent)
    {
        OperationWithExponent(subtractNumber, subtractExponent, Operation.Subtract);
    }

    public void Multiply(float value)
    {
        number = number * value;
        CalculateExponent();
    }

    //************************************
    //Helper Operation Functions
    //************************************
    public void OperationWithoutExponent(float valueNumber, Operation operation)
    {
        // Splits a plain float into mantissa and exponent; values below 10 keep exponent 0.
        int valueExponent = 0;
        while (valueNumber >= 10f)
        {
            valueExponent++;
            valueNumber /= 10f;
        }
        OperationWithExponent(valueNumber, valueExponent, operation);
    }

    public void OperationWithExponent(float valueNumber, int valueExponent, Operation operation)
    {
        // When the other value is over 9 powers larger, it replaces this value outright, negated
        // when it is subtracted.
        if (valueExponent - exponent > maxExponentDifference)
        {
            SetNumberWithExponent(operation == Operation.Subtract ? -valueNumber : valueNumber, valueExponent);
            return ;
        }
        
        // When this value is more than maxExponentDifference powers larger, the block is skipped
        // and the value stays as it was.
        if (exponent - valueExponent <= maxExponentDifference)
        {
            // The operand with the larger exponent is scaled down to the other's exponent so the
            // mantissas can be added directly; e.g. 5e3 plus 2e5 gives 5 + 200 = 205 at exponent
            // 3, normalized to 2.05e5.
            int difference = valueExponent - exponent;
            if (difference > 0)
            {
                valueNumber *= (int)Mathf.Pow(10f, difference);
            }
            else
            {
                // Here this value has the larger exponent, so its mantissa takes the extra digits
                // and its exponent drops to the operand's; e.g. 3e4 plus 7e1 becomes 3000 + 7 =
                // 3007 at exponent 1, then 3.007e4.
                number *= (int)Mathf.Pow(10f, -(difference));
                exponent += difference;
            }

            if (operation == Operation.Add)
            {
                number += valueNumber;
            }
            else if (operation == Operation.Subtract)
            {
                number -= valueNumber;
            }

            SetNumberWithExponent(number, exponent);
        }
    }
    //************************************
    //Print Functions
    //************************************
    public void PrintFullNumber()
    {
        float fullNumber = number * Mathf.Pow(10f, exponent);
        Debug.LogFormat("{0}^{1} = {2}", number, exponent, fullNumber);
    }

    public string GetString(string moneySign, int decimalPoints = 2)
    {
        float value = 0;
        if (exponent < 3)
        {
            // Exponents under 3 print the whole value floored to two decimals, e.g. 1.2345 with
            // exponent 1 gives 12.34.
            value = Mathf.Floor(number * Mathf.Pow(10f, exponent) * 100f)/100f;
            string decimalPlaces = "n" + decimalPoints.ToString();
            niceString = string.Format("{0}{1}", moneySign, value.ToString(decimalPlaces));
        }
        else if (exponent < exponentPrintLimit)
        {
            // Below the print limit, the value prints as a floored whole number with group
            // separators.
            value = Mathf.Floor(number * Mathf.Pow(10f, exponent));
            niceString = string.Format("{0}{1}", moneySign, value.ToString("n0"));
        }
        else
        {
            value = Mathf.Floor(number * 1000f) / 1000f;
            niceString = string.Format("{0}{1}e{2}", moneySign, number.ToString("n2"), exponent.ToString());
        }
        return niceString;
    }

    //***********************
    //Comparison Functions
    //***********************
    public bool GreaterOrEqualThan(ExponentNumber exponentNumber)
    {
        return GreaterOrEqualThanNumberWithExponent(exponentNumber.GetNumber(), exponentNumber.GetExponent());
    }

    public bool greaterOrEqualThanNumber(float otherNumber)
    {
        int otherExponent = 0;
        while (otherNumber >= 10f)
        {
            otherExponent++;
            otherNumber /= 10f;
        }

        return GreaterOrEqualThanNumberWithExponent(otherNumber, otherExponent);
    }

    public bool GreaterOrEqualThanNumberWithExponent(float otherNumber, int otherExponent)
    {
        // Compares exponents first, which gives the right answer only when both sides are
        // normalized with mantissas in [1, 10).
        if (exponent > otherExponent)
        {
            return true;
        }
        else if (exponent < otherExponent)
        {
            return false;
        }
        return number >= otherNumber;
    }
}
