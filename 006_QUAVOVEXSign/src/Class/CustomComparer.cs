using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QUAVOVEX.Sign.Class
{
    public class CustomComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Only the first run of digits in each name is used; for "가12b3" that is 12.
            string strX_num = Regex.Match(x, @"\d+").Value;
            string strY_num = Regex.Match(y, @"\d+").Value;

            // When either name has no digits the whole names are compared as text.
            if (strX_num == "" || strY_num == "")
                return x.CompareTo(y);


            int intX = int.Parse(Regex.Match(x, @"\d+").Value);
            int intY = int.Parse(Regex.Match(y, @"\d+").Value);

            // This takes the first run of Latin or Hangul letters, the text
            // part.
            string strX = Regex.Match(x, @"[a-zA-Z가-힣]+").Value;
            string strY = Regex.Match(y, @"[a-zA-Z가-힣]+").Value;

            if (strX.CompareTo(strY) == 0)
                return intX.CompareTo(intY);
            else if (strX.CompareTo(strY) < 0)
                return -1;
            else
                return 1;
        }
    }
}
