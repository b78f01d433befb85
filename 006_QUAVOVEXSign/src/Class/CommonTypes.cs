using System.Collections.Generic;

namespace QUAVOVEX.Sign.Class
{
    public class address
    {
        public string city;              // 시
    }

    /* 로그인 유저 */
    public class loginUser
    {
        /// <summary>
        /// Every field is a plain string that defaults to null until filled in.
        /// </summary>
        public string idnumber;       // 사번
        public string name;           // 사용자명
        public string officecode;     // 소속기관
        public string deptcode;       // 진료과
        public string wardcode;       // 병동
        public string drcode;         // 작성의사코드
        public string hospital;       // 병원명
        public string hos_logo;       // 병원 로고
        public string cst;            // 접속ip
        public string updatelink;     // 업데이트 링크
    }

    /* 초기 세팅 변수 */
    public class initSetting
    {
        /// <summary>
        /// Nothing here creates these lists, so each stays null until assigned and must be checked
        /// before iterating.
        /// </summary>
        public List<codename> initdata;            // 초기 thema 데이터
        public List<codename> deptcode;            // 진료과 코드
        public List<codename> wardcode;            // 병동 코드
        public List<codename> drcode;              // 의사 코드
        /// <summary>
        /// There is one field per patient-list view; a view with no column setup stays null.
        /// </summary>
        public listcolumnVisible middlelist_o;     // 리스트 데이터 (외래)
        public listcolumnVisible middlelist_i;     // 리스트 데이터 (입원)
        public listcolumnVisible middlelist_e;     // 리스트 데이터 (응급)
        public listcolumnVisible middlelist_t;     // 리스트 데이터 (투석)
        public listcolumnVisible middlelist_s;     // 리스트 데이터 (수술)
        public List<codename> bottomlist;          // 하단 서명 저장 데이터
        public List<codename> androidBottomlist;          // 하단 서명 저장 데이터
    }

    /* 코드값 - 코드명 */
    /* itemType 01=상단, 02=좌측, 03=가운데, 04=우측*/
    public class codename
    {
        public string code;       // 코드값
        public string name;       // 코드명
        public string version;    // 버젼
        public string formdata;    // 폼데이타
        public string itemType;    // 데이터구분
        /// <summary>
        /// parentItemId is a long, a value type, so an item never given a parent reads as 0, not
        /// null.
        /// </summary>
        public long parentItemId;      // 부모 키값
    }

    /* 리스트 출력 데이터 */
    public class listcolumn
    {
        public string name;       // 이름
        public string visible;    // 보여짐 여부
    }

    /* 리스트 출력 데이터 */
    public class listcolumnVisible
    {
        /// <summary>
        /// visible is a string, not a bool, so checks must match the stored text exactly; it is
        /// null until set.
        /// </summary>
        public string visible;    // 보여짐 여부
        public string colstr;    // 컬럼명들
    }
}
