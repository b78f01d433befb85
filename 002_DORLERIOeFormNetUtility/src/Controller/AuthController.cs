/*
 * Logs in, logs out and extends the session by calling remote auth methods, then turns each reply
 * into a bool plus a Korean error message for the user. Each method branches on the runtime type
 * of the object the remote layer returns. An HttpStatusCode is reported as a failed request. A
 * string is taken as the body, stripped of CRLF pairs and spaces, and compared with the literal
 * texts {"authentication":true} and {"authentication":false}. No state is kept here between calls.
 */
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using System.Net;

namespace DORLERIO.eForm.NetUtility.Controller
{
    public class AuthController
    {
        /// <summary>
        /// Returns true when the body reads {"authentication":true}; a 401, any other status code,
        /// a false body or an unrecognised body return false with a message in error.
        /// </summary>
        public bool Login( AuthDto dto , out string error)
        {
            bool result = true;
            error = string.Empty;

            object response = RemoteMethodUtility.CallLoginRemoteMethod("login", dto);
            // 401 is split from other status codes so the user sees a permission message rather
            // than a generic one naming the status.
            if (response is HttpStatusCode
                && (HttpStatusCode)response == HttpStatusCode.Unauthorized)
            {
                error = "권한이 없는 요청이 호출 되었습니다. 시스템 관리자에게 문의 바랍니다.";
                result = false;
            }
            else if (response is HttpStatusCode
                && (HttpStatusCode)response != HttpStatusCode.Unauthorized)
            {
                // Any other code is named by its enum text, e.g.
                // HttpStatusCode.InternalServerError puts "InternalServerError" into the message.
                error = string.Format("로그인 중 {0} 오류가 발생 하였습니다. 시스템 관리자에게 문의 바랍니다.", ((HttpStatusCode)response).ToString());
                result = false;
            }
            else if (response is string)
            {
                var resultValue = response.ToString();
                // Removing line breaks and every space lets a body such as { "authentication" :
                // true } followed by CRLF match the compact literals below exactly.
                resultValue = resultValue.Replace("\r\n", ""); 
                resultValue = resultValue.Replace(" ", "");

                if (resultValue == "Unknown Error")
                {
                    error = "로그인 중 알수 없는 오류가 발생 하였습니다. 시스템 관리자에게 문의 바랍니다.";
                    result = false;
                }
                else if (resultValue == "{\"authentication\":true}")
                {
                    result = true;
                }
                else if (resultValue == "{\"authentication\":false}")
                {
                    error = "로그인에 실패하였습니다. 사용자 계정 및 암호를 확인 하십시오.";
                    result = false;
                }
                else
                {
                    error = "로그인에 실패하였습니다. 사용자 계정 및 암호를 확인 하십시오.";
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// The meanings are reversed here: {"authentication":false} means the session is gone, so
        /// logout succeeded, while true means the server still holds the login.
        /// </summary>
        public bool Logout(out string error)
        {
            bool result = true;
            error = string.Empty;

            object response = RemoteMethodUtility.CallLogoutRemoteMethod("logout");
            if (response is HttpStatusCode
                && (HttpStatusCode)response == HttpStatusCode.Unauthorized)
            {
                // A 401 on logout is read as there being no logged-in account to log out.
                error = "로그아웃 계정정보가 없습니다.";
                result = false;
            }
            else if (response is HttpStatusCode
                && (HttpStatusCode)response != HttpStatusCode.Unauthorized)
            {
                error = string.Format("로그아웃 도중 {0} 오류가 발생 하였습니다. 시스템 관리자에게 문의 바랍니다.", ((HttpStatusCode)response).ToString());
                result = false;
            }
            else if (response is string)
            {
                var resultValue = response.ToString();
                resultValue = resultValue.Replace("\r\n", "");
                resultValue = resultValue.Replace(" ", "");

                if (resultValue == "Unknown Error")
                {
                    error = "로그아웃 도중 알수 없는 오류가 발생 하였습니다. 시스템 관리자에게 문의 바랍니다.";
                    result = false;
                }
                else if (resultValue == "{\"authentication\":false}")
                {
                    result = true;
                }
                else if (resultValue == "{\"authentication\":true}")
                {
                    result = false;
                    error = "로그아웃에 실패하였습니다.";
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other two methods, result starts false, and any response that is not a
        /// string, status codes included, fails with RemoteMethodUtility.UNKNOWN_ERROR.
        /// </summary>
        public bool MaintainSession(out string error)
        {
            bool result = false;
            error = string.Empty;

            object response = RemoteMethodUtility.CallMaintainSessionMethod("is");
            if (response is string)
            {
                var resultValue = response.ToString();
                resultValue = resultValue.Replace("\r\n", "");
                resultValue = resultValue.Replace(" ", "");

                if (resultValue == "{\"authentication\":true}")
                {
                    result = true;
                }
                else if (resultValue == "{\"authentication\":false}")
                {
                    error = "인증 연장이 실패 하였습니다.";
                    result = false;
                }
                else
                {
                    // The normalized body is appended, so an unexpected reply like
                    // {"authentication": null} shows up as {"authentication":null} after the
                    // message.
                    error = "인증 연장이 실패 하였습니다. 원인은 다음과 같습니다. " + resultValue;
                    result = false;
                }
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                result = false;
            }

            return result;
        }
    }
}
