/*
 * Builds fifteen answer columns, col01 to col15, from the markup of a filled-in form and sends
 * them, added to the caller's entries, through Global.Dao.c43vasodi. For the "H_초진설문지" form only
 * col01 and col02 are filled, and for "ODI 설문지" only col03 to col15; every other column stays an
 * empty string. A column's value is the index of the option whose element id is the column key
 * plus a two-digit index and whose tag carries selected="True". The result is "성공" on success and
 * "에러발생" otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace QUAVOVEX.Sign.Class
{
    public class c43vasodi
    {
        /// <summary>
        /// 문서작성후 VAS 데이터 전송용
        /// </summary>
        /// <returns></returns>
        public string c43vasodifnc(Dictionary<string, string> vasodidata, string 문서명, string strdata)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("col01", "");
            data.Add("col02", "");
            data.Add("col03", "");
            data.Add("col04", "");
            data.Add("col05", "");
            data.Add("col06", "");
            data.Add("col07", "");
            data.Add("col08", "");
            data.Add("col09", "");
            data.Add("col10", "");
            data.Add("col11", "");
            data.Add("col12", "");
            data.Add("col13", "");
            data.Add("col14", "");
            data.Add("col15", "");
            string rslt ;

            // Enumerates a copy because the loop writes into data; vasodidata must not already
            // hold any col key, or Add throws.
            foreach (KeyValuePair<string, string> item in data.ToList())
            {
                if (문서명 == "H_초진설문지" && (item.Key == "col01" || item.Key == "col02"))
                {
                    // Options 00 to 10 are checked; if several are selected, the highest index
                    // wins.
                    for (int i = 0; i < 11; i++)
                    {
                        // strdata is cut down each pass, so later searches, col02's included, only
                        // see text from here on. A missing id leaves that option unselected.
                        int newidx = strdata.IndexOf("id=\"" + item.Key + i.ToString().PadLeft(2, '0') + "\"");
                        if (newidx < 0) { continue; }
                        // Keeps up to 1000 characters before the id so the tag's opening '<' stays
                        // in the text; an id found at 1500 leaves the text from 500, with the id
                        // now at 1000.
                        strdata = strdata.Substring(Math.Max(0, newidx - 1000));
                        int idx = strdata.IndexOf("id=\"" + item.Key + i.ToString().PadLeft(2, '0') + "\"");
                        int tagidx = strdata.LastIndexOf('<', idx);
                        int tagend = strdata.IndexOf('>', idx);
                        // Only the text between the tag's '<' and its '>' is checked, and the
                        // attribute must have a space on each side.
                        if (tagidx >= 0 && tagend > tagidx && strdata.Substring(tagidx, tagend - tagidx).Contains(" selected=\"True\" "))
                        {
                            data[item.Key] = i.ToString();
                        }
                    }
                }
                else if (문서명 == "ODI 설문지" && item.Key != "col01" && item.Key != "col02")
                {
                    int i = 0;
                    // Options 00 to 05 only; a missing id gives IndexOf -1, which makes
                    // LastIndexOf throw, and the empty catch skips that option.
                    while (i < 6)
                    {
                        try
                        {
                            int idx = strdata.IndexOf("id=\"" + item.Key + i.ToString().PadLeft(2, '0') + "\"");
                            int tagidx = strdata.LastIndexOf('<', idx);
                            int tagend = strdata.IndexOf('>', idx);
                            if (tagidx >= 0 && tagend > tagidx && strdata.Substring(tagidx, tagend - tagidx).Contains(" selected=\"True\" "))
                            {
                                data[item.Key] = i.ToString();
                            }
                        }
                        catch { }
                        i++;
                    }
                }
                vasodidata.Add(item.Key, data[item.Key]);
            }
            rslt = Global.Dao.c43vasodi(vasodidata);
            // Any reply other than "성공" is reported as "에러발생".
            if (rslt != "성공") { return "에러발생"; }
            else { return rslt; }
        }

        /// <summary>
        /// Returns the member's name, so () =&gt; x.Foo gives "Foo"; a body that is not a member
        /// access makes the cast throw InvalidCastException.
        /// </summary>
        public string GetMemberName<T>(Expression<Func<T>> memberExpression)
        {
            MemberExpression expressionBody = (MemberExpression) memberExpression.Body;
            return expressionBody.Member.Name;
        }
    }
}
