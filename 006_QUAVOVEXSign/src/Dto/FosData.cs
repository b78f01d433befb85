/*
 * String values for a form's global parameters. There is no logic beyond three lower-case aliases
 * that read and write the same values as their capitalised properties. Any value not set stays
 * null.
 */
namespace QUAVOVEX.Sign.Dto
{
    /* 서식 파라메터 (fos global parameters) */
    public class FosData
    {
        public string Age { get; set; }
        public string Age_sex { get; set; }
        public string Blood_1 { get; set; }
        public string Blood_2 { get; set; }
        public string Dept { get; set; }
        public string Dept_drcode { get; set; }
        public string Disease_name { get; set; }
        public string Doctor_list { get; set; }
        public string Dr_name { get; set; }
        public string Hos_logo { get; set; }
        public string Hos_name { get; set; }
        public string Hos_sign_1 { get; set; }
        public string Hos_sign_2 { get; set; }
        public string Hos_sign_login { get; set; }
        public string Hos_txt_1 { get; set; }
        public string Jumin_no { get; set; }
        public string Jumin_no_all { get; set; }
        public string Licensecode { get; set; }
        public string Pt_address { get; set; }
        public string Pt_birthday { get; set; }
        public string Pt_email { get; set; }
        public string Pt_home_phone { get; set; }
        public string Pt_phone { get; set; }
        public string Ptname { get; set; }
        public string Ptno { get; set; }
        public string Room { get; set; }
        public string Sex { get; set; }
        public string Sex_age { get; set; }
        public string Surgery_date { get; set; }
        public string Surgery_name { get; set; }
        public string Today { get; set; }
        public string Ward { get; set; }
        /// <summary>
        /// These four lower-case names have no capitalised twin, so each holds its own value.
        /// </summary>
        public string admission_date { get; set; }
        public string time { get; set; }
        public string today_time { get; set; }
        public string writer { get; set; }

        // 소문자로도 쓰이는 항목: 같은 값
        public string sex_age { get { return Sex_age; } set { Sex_age = value; } }
        /// <summary>
        /// Setting ptno = "123" makes Ptno return "123" as well, since both use the one
        /// auto-property.
        /// </summary>
        public string ptno { get { return Ptno; } set { Ptno = value; } }
        public string jumin_no { get { return Jumin_no; } set { Jumin_no = value; } }
    }
}
