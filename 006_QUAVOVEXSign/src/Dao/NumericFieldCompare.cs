/*
 * Orders DataRows by the first run of digits in one column's text, so "item 9" sorts before "item
 * 10".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Reflection.Emit;
using System.Data;
using QUAVOVEX.Sign.Dao;
using static System.Linq.Expressions.Expression;
using System.Linq.Expressions;

namespace QUAVOVEX.Sign.Dao 
{
public class NumericFieldCompare : IComparer<DataRow>
{
    private string colname = "";
    public NumericFieldCompare(string colname)
	{
		this.colname = colname;
	}
    public int Compare(DataRow item1, DataRow item2)
    {
        string str1 = item1[colname].ToString();
        string str2 = item2[colname].ToString();
        string str1Num = System.Text.RegularExpressions.Regex.Match(str1, @"\d+").Value;
        string str2Num = System.Text.RegularExpressions.Regex.Match(str2, @"\d+").Value;
        // If either value has no digits, plain string comparison decides, and equal strings return
        // 0.
        if (str1Num == "" || str2Num == "")
        {
            if (str1.CompareTo(str2) == 0) return str1Num.CompareTo(str2Num);
            else if (str1.CompareTo(str2) < 0) return -1;
            else return 1;
        }
        else
        {
            // A digit run beyond the int range makes int.Parse throw OverflowException.
            int value1 = int.Parse(str1Num);
            int value2 = int.Parse(str2Num);
            if (value1 > value2) return 1;
            else if (value1 < value2) return -1;
            else return 0;
        }
    }
}
}
