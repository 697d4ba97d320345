/*
 * Formats numbers as .NET "N" or "C" strings with a configured number of decimals. It can
 * optionally drop the decimals for near-whole values and abbreviate large values with K, M or B.
 * The format string is built lazily and cached in formatString, which both getString overloads
 * share.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NumberFormatter {

    private enum ValueType {
        NUMBER, CURRENCY
    }

    [SerializeField] private ValueType valueType = ValueType.NUMBER;
    [SerializeField] private int decimalAmount = 0;
    [SerializeField] private bool showOnlyNonzeroDecimals = false;
    [SerializeField] private bool useLongNumberAbbreviations = false;

    private string formatString = null;

    private void makeFormatString(float value) {
        int decimalsAmount = decimalAmount;
        if (showOnlyNonzeroDecimals) {
            // With decimalAmount 2 the boundary is 0.01, so 3.004 has a fraction of 0.004 and is
            // shown with no decimals.
            float decimalBoundary = 1.0f / Mathf.Pow(10, decimalAmount);
            if ((value - (int)value) < decimalBoundary) {
                decimalsAmount = 0;
            }
        }
        switch (valueType) {
            case ValueType.CURRENCY:
                // https://msdn.microsoft.com/ru-ru/library/dwhawy9k(v=vs.110).aspx
                formatString = "C" + decimalsAmount;
                break;
            default:
                formatString = "N" + decimalsAmount;
                break;
        }
    }

    public string getString(float to) {
        // When showOnlyNonzeroDecimals is set, the decimal count depends on each value, so the
        // float overload rebuilds the format on every call. The int overload keeps whatever format
        // was cached first.
        if ( formatString == null || showOnlyNonzeroDecimals ) {
            makeFormatString(to);
        }
        return formatNumber(to);
    }

    public string getString(int to) {
        if ( formatString == null ) {
            makeFormatString(to);
        }
        return formatNumber(to);
    }

    private string formatNumber(float n) {

        // Values below 10,000, including all negatives, use the cached format. Each abbreviated
        // branch subtracts half of the last shown digit before rounding. For example, 12,960
        // becomes (12960−50)/1000 = 12.91, shown as "12.9K" rather than "13K".
        if (n < 1000 || !useLongNumberAbbreviations) {
            return n.ToString(formatString);
        } else {
            if (n < 10 * 1000) {
                return n.ToString(formatString);
            } else if (n < 100 * 1000) {
                // nK
                return ((n - 50) / 1000).ToString("0.#K");
            } else if (n < 1 * 1000000) {
                // nkK
                return ((n - 500) / 1000).ToString("0K");
            } else if (n < 10 * 1000000) {
                // n.nnM
                return ((n - 5000) / 1000000).ToString("0.##M");
            } else if (n < 100 * 1000000) {
                // n.nM
                return ((n - 50000) / 1000000).ToString("0.#M");
            } else if (n < 1000 * 1000000) {
                // nM
                return ((n - 500000) / 1000000).ToString("0M");
            } else {
                // n.nnB
                return ((n - 5 * 1000000) / 1000000000).ToString("0.##B");
            }
        }
    }
}
