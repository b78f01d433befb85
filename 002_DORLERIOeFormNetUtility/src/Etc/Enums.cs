using System;

namespace DORLERIO.eForm.NetUtility.Etc
{
    /// <summary>
    /// 폼 종류
    /// </summary>
    public enum FormType
    {
        /// <summary>
        /// Members have no explicit values, so they number from 0 in declaration order; the numbers
        /// in these comments do not match those values.
        /// </summary>
        FORM_TYPE_001,      // 1      Visual Form 객체
        FORM_TYPE_002,      // 2      Html Form 객체
        FORM_TYPE_003,      // 3      Streamiz Html Form 객체
        FORM_TYPE_004,      // 4      Mobile Html  Form 객체
    }

    /// <summary>
    /// 행위 타입
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Values are implicit from 0, so inserting a member shifts every later value.
        /// </summary>
        ACTION_001      // 1      C#, Java 등으로 작성된 Action
        , ACTION_002    // 2      자바스크립트로 작성된 Action
    }

    /// <summary>
    /// Form 권한
    /// </summary>
    [FlagsAttribute]
    public enum FormAuth
    {
        /// <summary>
        /// Values are implicit (0, 1, 2, 3) despite the Flags attribute, so the first member is 0
        /// and combining members with | does not keep them distinct.
        /// </summary>
        FORM_AUTH_001,     // 읽기권한
        FORM_AUTH_002,     // 쓰기권한
        FORM_AUTH_003,     // 설정권한
        FORM_AUTH_004,     // 행위권한
    }

    /// <summary>
    /// 분류체계 권한
    /// </summary>
    [FlagsAttribute]
    public enum CategoryAuth
    {
        /// <summary>
        /// Implicit values 0 through 4 apply here as well, so reordering changes stored values.
        /// </summary>
        CATEGORY_AUTH_001,    // 업무분류 읽기권한
        CATEGORY_AUTH_002,    // 업무분류 등록권한
        CATEGORY_AUTH_003,    // 업무분류 수정권한
        CATEGORY_AUTH_004,    // 업무분류 삭제권한
        CATEGORY_AUTH_005,    // 업무분류 개인권한
    }

    /// <summary>
    /// 행위 권한
    /// </summary>
    [FlagsAttribute]
    public enum ActionAuth
    {
        ACTION_AUTH_001   // 1      행위실행 권한
    }
}
