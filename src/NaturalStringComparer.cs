/*
 * Orders strings case-insensitively, treating each digit run as one number, so "file2" sorts
 * before "file10".
 */
using System;
using System.Collections.Generic;


//Compares strings in natural order, ignoring case and comparing digit runs by their numeric value
public class NaturalStringComparer : IComparer<string>
{
	public static NaturalStringComparer Instance = new NaturalStringComparer();

	public int Compare(string left, string right)
	{
		if (left == null || right == null)
		{
			return string.Compare(left, right);
		}
		// If either string is empty, the scan is skipped and the length comparison below puts the
		// empty string first.
		if (!(left == "") && right != "")
		{
			left = left.ToLower();
			right = right.ToLower();
			int i = 0;
			int j = 0;
			while (i < left.Length && j < right.Length)
			{
				if (char.IsDigit(left[i]) && char.IsDigit(right[j]))
				{
					long leftNumber = 0;
					long rightNumber = 0;
					while (i < left.Length && char.IsDigit(left[i]))
					{
						leftNumber = leftNumber * 10 + (left[i] - 48);
						i++;
					}
					while (j < right.Length && char.IsDigit(right[j]))
					{
						rightNumber = rightNumber * 10 + (right[j] - 48);
						j++;
					}
					// Digit runs with equal values, such as "007" and "7", don't decide the order,
					// so scanning continues. The final length check then places "a7" before
					// "a007".
					if (leftNumber != rightNumber)
					{
						return leftNumber.CompareTo(rightNumber);
					}
				}
				else
				{
					if (left[i] != right[j])
					{
						return left[i].CompareTo(right[j]);
					}
					i++;
					j++;
				}
			}
			return left.Length.CompareTo(right.Length);
		}
		return left.Length.CompareTo(right.Length);
	}
}
