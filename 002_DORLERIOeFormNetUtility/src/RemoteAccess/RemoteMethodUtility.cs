/*
 * Sends form-encoded HTTP requests to an eForm server and returns, typed as object, a deserialized
 * response, the raw body or an error string. All state is static and shared.
 * SetServerApplicationUrl must run first, because it stores the base URL and fills the map from
 * request type to path segment that every request URL is built from. The login call stores the
 * response headers and cookies through SetCookie, and later calls send these back as cookies and
 * as a raw Cookie header. In the CallRemoteMethod overloads a 403 throws LogonExpireException and
 * a 500 throws ApplicationException; other failures come back as strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Web;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.Etc;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Reflection;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace DORLERIO.eForm.NetUtility.RemoteAccess
{
    public class RemoteMethodUtility
    {
        /// <summary>
        /// Returned as the whole result when a call fails without an HTTP response, or with an
        /// exception other than WebException. It is a public, non-readonly static, so a reassigned
        /// value changes what callers receive.
        /// </summary>
        public static string UNKNOWN_ERROR = "Unknown Error";

        /// <summary>
        /// Appended to the original base URL for types mapped to an empty segment, and prefixed to
        /// several map entries. With base "B/", FormDto resolves to "B/eForm25/form/".
        /// </summary>
        private static string CALL_URL_PREFIX = "eForm25/";
        /// <summary>
        /// Composite format string: the base URL plus "{0}/", where {0} receives the path segment
        /// for the request type. SetServerUrl can replace it with any caller-supplied format.
        /// </summary>
        private static string _serverApplicationUrl = string.Empty;
        /// <summary>
        /// Base URL with a trailing slash and no placeholder. It is used for the fallback path and
        /// as the URI whose cookies GetCurrentCookieContainer copies, so it must be a valid
        /// absolute URI before any call that copies cookies.
        /// </summary>
        private static string _originalServerApplicationUrl = string.Empty;
        /// <summary>
        /// Sent as the eForm_setPublicationYN header ("True" or "False") by the dto overload of
        /// CallRemoteMethod, but only while not logged on.
        /// </summary>
        public static bool IsSetPublicationYN = false;
        /// <summary>
        /// Set true at the start of CallLoginRemoteMethod, before the outcome is known, and false
        /// at the start of CallLogoutRemoteMethod. It selects the user agent and the publication
        /// header value.
        /// </summary>
        private static bool _isLogOn = false;

        /// <summary>
        /// User agent for the dto overload while not logged on; the designer agent below replaces
        /// it once logged on.
        /// </summary>
        private static string USER_AGENT_VIEWER = "DORLERIO e-Form Viewer (Windows)";
        private static string USER_AGENT_DESIGNER = "DORLERIO e-Form Designer";

        /// <summary>
        /// Server의 아파치서버여부
        /// true 닷넷서버
        /// false Tomcat(spring)
        /// </summary>
        private static bool _isDotNetServer = false;

        public static bool IsLogOn
        {
            get { return _isLogOn; }
            set { _isLogOn = value; }
        }

        /// <summary>
        /// Session cookies shared by the calls. SetCookie and the session and logout calls replace
        /// the instance instead of clearing it, so a reference taken earlier through the property
        /// keeps the old cookies.
        /// </summary>
        private static CookieContainer _cookieContainer = new CookieContainer();
        public static CookieContainer CookieContainer
        {
            get { return _cookieContainer; }
            set { _cookieContainer = value; }
        }
        /// <summary>
        /// Holds all headers of the last response SetCookie processed. Its Set-Cookie value is
        /// forwarded verbatim as a Cookie request header by the other calls, except login and the
        /// dictionary overloads when they send no parameters.
        /// </summary>
        private static WebHeaderCollection _headerCollection = new WebHeaderCollection();

        /// <summary>
        /// 서비스 URL 분류 리스트
        /// </summary>
        private static Dictionary<string, string> _serviceUrlList = new Dictionary<string, string>();

        private static string _repositoryHttpRequestEncode = string.Empty;
        /// <summary>
        /// Encoding name passed to Encoding.GetEncoding, both for URL-encoding form values and for
        /// turning each body into bytes; an unknown name makes those calls throw ArgumentException.
        /// Null or empty reads back as "UTF-8", so setting either restores the default.
        /// </summary>
        public static string RepositoryHttpRequestEncode
        {
            get
            {
                string encoding = _repositoryHttpRequestEncode;
                if (string.IsNullOrEmpty(encoding))
                {
                    encoding = "UTF-8";
                }
                return encoding;
            }
            set
            {
                _repositoryHttpRequestEncode = value;
            }
        }

        private static string _repositoryHttpResposeEncode = string.Empty;
        /// <summary>
        /// Same UTF-8 fallback as RepositoryHttpRequestEncode when unset.
        /// </summary>
        public static string RepositoryHttpResposeEncode
        {
            get
            {
                string encoding = _repositoryHttpResposeEncode;
                if (string.IsNullOrEmpty(encoding))
                {
                    encoding = "UTF-8";
                }
                return encoding;
            }
            set
            {
                _repositoryHttpResposeEncode = value;
            }
        }

        /// <summary>
        /// 서버 URL을 설정한다.
        /// 말단 경로를 제외하고 입력
        /// ex) http://localhost:2024/eForm25/
        /// </summary>
        /// <param name="url"></param>
        public static void SetServerApplicationUrl(string url, string requestEncode, string responseEncode)
        {
            // The encodings are stored before the URL check, so they change even when url is empty
            // or later fails validation.
            RepositoryHttpRequestEncode = requestEncode;
            RepositoryHttpResposeEncode = responseEncode;

            // An empty url leaves both stored URLs as they were but still initializes the service
            // map; a null url throws NullReferenceException here.
            if (url.Length > 0)
            {
                // Appends a missing trailing slash so the format below ends in "/{0}/": "B/app"
                // becomes "B/app/", and the format becomes "B/app/{0}/".
                if (url.Substring(url.Length - 1, 1) != "/")
                {
                    url += "/";
                }
                // Validation only: an unparseable or relative URL throws UriFormatException before
                // either URL field is assigned, so the previous URLs stay in place.
                Uri validateUrl = new Uri(url);

                _originalServerApplicationUrl = url;
                _serverApplicationUrl = url + "{0}/";
            }
            // Runs on every call, but fills the map only the first time.
            InitializeServiceURL();
        }

        /// <summary>
        /// 서버 URL을 설정한다.
        /// url 말단 경로의 {0}을 서비스 URL 분류 값으로 치환
        /// ex) http://localhost:2024/eForm25/{0}/getList/form
        /// </summary>
        /// <param name="url"></param>
        public static void SetServerUrl(string url, string requestEncode, string responseEncode)
        {
            RepositoryHttpRequestEncode = requestEncode;
            RepositoryHttpResposeEncode = responseEncode;

            // Replaces only the format string. The original URL and the service map stay as
            // SetServerApplicationUrl left them, so that method must still have run for URL
            // lookups and cookie copies to work.
            _serverApplicationUrl = url;
        }

        /// <summary>
        /// 지정된 Remote 메소드를 적정 인코딩을 이용하여 호출함
        /// </summary>
        /// <param name="remoteMethodName">호출할 원격 메소드 경로 (예: getRuleList/form)</param>
        /// <param name="dto">호출 시 같이 전송할 파라미터</param>
        /// <param name="resultIsRawString">응답 문자열을 그대로 반환할지 여부</param>
        /// <returns></returns>
        public static object CallRemoteMethod<TRequest, TResponse>(string remoteMethodName, object dto, bool resultIsRawString = false)
        {
            // This local hides the static field and holds the resolved service base, e.g.
            // "B/eForm25/form/" for FormDto; the remote method name is appended to it.
            string _serverApplicationUrl = string.Empty; _serverApplicationUrl = GetServiceUrlDivison<TRequest>();
            // The serializer is typed as List<TRequest> and is used only when dto is an
            // IEFormModel.
            DataContractJsonSerializer jsonSerializer = GetTypedJsonSerializer<TRequest>();

            string jsonString = string.Empty;
            // Other dto types send an empty body; dictionary values are URL-encoded and joined,
            // e.g. {a:1,b:2} becomes "a=1&b=2".
            if (dto is IEFormModel)
            {
                // The body becomes "parameter=" followed by the URL-encoded JSON; see
                // MakeJsonParam.
                jsonString = MakeJsonParam(dto, jsonSerializer);
            }
            else if (dto is Dictionary<string, object>)
            {
                Dictionary<string, object> customDto = dto as Dictionary<string, object>;
                foreach (string key in customDto.Keys)
                {
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        jsonString += "&";
                    }
                    // Only values are URL-encoded, with the configured request encoding. Keys go
                    // in unchanged, and a space in a value becomes "+".
                    jsonString += string.Format("{0}={1}", key, HttpUtility.UrlEncode(Convert.ToString(customDto[key]), Encoding.GetEncoding(RepositoryHttpRequestEncode)));
                }
            }

            // An empty jsonString still yields a zero-length body, posted with ContentLength 0.
            byte[] data = Encoding.GetEncoding(RepositoryHttpRequestEncode).GetBytes(jsonString);

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(_serverApplicationUrl + remoteMethodName);
            // The request gets a fresh copy of the shared cookies, so any cookies the framework
            // stores from this response land in the copy. Only SetCookie updates the shared
            // container.
            httpWebRequest.CookieContainer = GetCurrentCookieContainer();
            httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentLength = data.Length;
            // Forwards the raw Set-Cookie value of the last processed response as the Cookie
            // header, alongside the copied container.
            httpWebRequest.Headers.Add(HttpRequestHeader.Cookie, _headerCollection[HttpResponseHeader.SetCookie]);
            // Logged-on callers always get the designer agent and "True". Anonymous callers get
            // the viewer agent and the IsSetPublicationYN flag, which is "False" by default.
            if (_isLogOn == true)
            {
                httpWebRequest.UserAgent = USER_AGENT_DESIGNER;
                httpWebRequest.Headers.Add(@"eForm_setPublicationYN", true.ToString());
            }
            else
            {
                httpWebRequest.UserAgent = USER_AGENT_VIEWER;
                httpWebRequest.Headers.Add(@"eForm_setPublicationYN", IsSetPublicationYN.ToString());
            }

            Stream stream = null;

            // If opening the request stream fails, the exception text is returned as the result
            // string instead of being thrown. In raw-string mode, the caller can tell it from a
            // body only by parsing.
            try
            {
                stream = httpWebRequest.GetRequestStream();
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
            stream.Write(data, 0, data.Length);
            stream.Close();
            DataContractJsonSerializer responseSerializer = new DataContractJsonSerializer(typeof(TResponse));
            WebResponse webResponse = null;
            try
            {
                webResponse = httpWebRequest.GetResponse();
                // SetCookie runs inside this try, so an exception it throws, such as a failed date
                // parse, is caught below and the call returns UNKNOWN_ERROR.
                SetCookie((HttpWebResponse)webResponse);
            }
            catch (System.Net.WebException er)
            {
                // A WebException with no HTTP response, such as a timeout or name-resolution
                // failure, yields UNKNOWN_ERROR.
                HttpWebResponse httpResponse = er.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    return UNKNOWN_ERROR;
                }
                // On 403 the caller gets LogonExpireException instead of a string, so callers must
                // catch it.
                if (httpResponse.StatusCode == HttpStatusCode.Forbidden)
                {
                    httpResponse.Close();
                    throw new LogonExpireException();
                }
                // The 500 body is read and put into the exception message; an empty body gives the
                // fixed Korean message instead.
                if (httpResponse.StatusCode == HttpStatusCode.InternalServerError)
                {
                    string err = new StreamReader(er.Response.GetResponseStream()).ReadToEnd();
                    httpResponse.Close();
                    if (!string.IsNullOrEmpty(err))
                    {
                        throw new ApplicationException("InternalServerError\r\n" + err);
                    }
                    else
                    {
                        throw new ApplicationException("내부 서버 오류가 발생 하였습니다.");
                    }
                }
                // Any other HTTP status, e.g. 404, returns the WebException text instead of
                // throwing.
                httpResponse.Close();
                return er.ToString();
            }
            catch
            {
                // Exceptions other than WebException collapse to UNKNOWN_ERROR, and their details
                // are discarded.
                return UNKNOWN_ERROR;
            }
            // StreamReader is built without an encoding, so it reads UTF-8 with BOM detection
            // regardless of RepositoryHttpResposeEncode.
            string xmlStream = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
            webResponse.Close();

            // Raw mode returns the body text unparsed; ActionController.GetListAction parses it
            // itself.
            if (resultIsRawString == true)
            {
                return xmlStream;
            }

            // Json.NET honours the DataMember names of DataContract types, so the JSON names
            // declared on the DTOs apply. A body that is not valid JSON for TResponse throws out
            // of this method, unlike the network errors above.
            TResponse responseDto = JsonConvert.DeserializeObject<TResponse>(xmlStream);
            return responseDto;
        }
        /// <summary>
        /// 지정된 Remote 메소드를 적정 인코딩을 이용하여 호출함
        /// </summary>
        /// <param name="postParams">호출 시 같이 전송할 파라미터</param>
        /// <returns></returns>
        public static object CallRemoteMethod<TRequest, TResponse>(Dictionary<string, string> postParams, string remoteMethodName)
        {
            string _serverApplicationUrl = string.Empty;
            // The URL is the service base plus remoteMethodName. This overload sets no cookie
            // container, user agent or publication header, unlike the dto overload.
            _serverApplicationUrl = GetServiceUrlDivison<TRequest>() + remoteMethodName;
            string parameters = string.Empty;
            foreach (string key in postParams.Keys)
            {
                if (!string.IsNullOrEmpty(parameters))
                {
                    parameters += "&";
                }
                // Values are encoded as in the dto overload: {"id":"a b"} becomes "id=a+b".
                parameters += string.Format("{0}={1}", key, HttpUtility.UrlEncode(postParams[key], Encoding.GetEncoding(RepositoryHttpRequestEncode)));
            }

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(_serverApplicationUrl);
            // With no parameters, no body and no Cookie header are sent, and the request keeps
            // HttpWebRequest's default GET method.
            if (postParams.Count > 0)
            {
                byte[] data = Encoding.GetEncoding(RepositoryHttpRequestEncode).GetBytes(parameters);
                httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentLength = data.Length;
                httpWebRequest.Headers.Add(HttpRequestHeader.Cookie, _headerCollection[HttpResponseHeader.SetCookie]);

                Stream stream = null;
                try
                {
                    stream = httpWebRequest.GetRequestStream();
                }
                catch (Exception ex)
                {
                    return ex.ToString();
                }
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            WebResponse webResponse = null;
            try
            {
                webResponse = httpWebRequest.GetResponse();
                // Error handling below matches the dto overload: 403 and 500 throw, and other
                // failures return strings.
                SetCookie((HttpWebResponse)webResponse);
            }
            catch (WebException er)
            {
                HttpWebResponse httpResponse = er.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    return UNKNOWN_ERROR;
                }
                if (httpResponse.StatusCode == HttpStatusCode.Forbidden)
                {
                    httpResponse.Close();
                    throw new LogonExpireException();
                }
                if (httpResponse.StatusCode == HttpStatusCode.InternalServerError)
                {
                    string err = new StreamReader(er.Response.GetResponseStream()).ReadToEnd();
                    httpResponse.Close();
                    if (!string.IsNullOrEmpty(err))
                    {
                        throw new ApplicationException("InternalServerError\r\n" + err);
                    }
                    else
                    {
                        throw new ApplicationException("내부 서버 오류가 발생 하였습니다.");
                    }
                }
                httpResponse.Close();
                return er.ToString();
            }
            catch
            {
                return UNKNOWN_ERROR;
            }
            string xmlStream = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
            webResponse.Close();

            // This overload always deserializes, with no raw-string option; invalid JSON throws
            // from Json.NET.
            TResponse responseDto = JsonConvert.DeserializeObject<TResponse>(xmlStream);
            return responseDto;
        }

        /// <summary>
        /// Builds the same request as the overload above, but returns the body as a string without
        /// deserializing. Error texts are strings too, so the caller cannot tell them from a body
        /// by type.
        /// </summary>
        public static object CallRemoteMethod<TRequest>(Dictionary<string, string> postParams, string remoteMethodName)
        {
            string _serverApplicationUrl = string.Empty;
            _serverApplicationUrl = GetServiceUrlDivison<TRequest>() + remoteMethodName;
            string parameters = string.Empty;
            foreach (string key in postParams.Keys)
            {
                if (!string.IsNullOrEmpty(parameters))
                {
                    parameters += "&";
                }
                parameters += string.Format("{0}={1}", key, HttpUtility.UrlEncode(postParams[key], Encoding.GetEncoding(RepositoryHttpRequestEncode)));
            }
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(_serverApplicationUrl);
            if (postParams.Count > 0)
            {
                byte[] data = Encoding.GetEncoding(RepositoryHttpRequestEncode).GetBytes(parameters);
                httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentLength = data.Length;
                httpWebRequest.Headers.Add(HttpRequestHeader.Cookie, _headerCollection[HttpResponseHeader.SetCookie]);

                Stream stream = null;
                try
                {
                    stream = httpWebRequest.GetRequestStream();
                }
                catch (Exception ex)
                {
                    return ex.ToString();
                }
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            WebResponse webResponse = null;
            try
            {
                webResponse = httpWebRequest.GetResponse();
                SetCookie((HttpWebResponse)webResponse);
            }
            catch (WebException er)
            {
                HttpWebResponse httpResponse = er.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    return UNKNOWN_ERROR;
                }
                if (httpResponse.StatusCode == HttpStatusCode.Forbidden)
                {
                    httpResponse.Close();
                    throw new LogonExpireException();
                }
                if (httpResponse.StatusCode == HttpStatusCode.InternalServerError)
                {
                    string err = new StreamReader(er.Response.GetResponseStream()).ReadToEnd();
                    httpResponse.Close();
                    if (!string.IsNullOrEmpty(err))
                    {
                        throw new ApplicationException("InternalServerError\r\n" + err);
                    }
                    else
                    {
                        throw new ApplicationException("내부 서버 오류가 발생 하였습니다.");
                    }
                }
                httpResponse.Close();
                return er.ToString();
            }
            catch
            {
                return UNKNOWN_ERROR;
            }
            string xmlStream = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
            webResponse.Close();

            return xmlStream;
        }
        /// <summary>
        /// Serializes dto to JSON in memory, rewinds the stream to read the text back, then
        /// URL-encodes it with HttpUtility's default UTF-8 rather than the configured request
        /// encoding. For example, the JSON text {"userId":"a"} becomes
        /// "parameter=%7b%22userId%22%3a%22a%22%7d".
        /// </summary>
        private static string MakeJsonParam(object dto, DataContractJsonSerializer jsonSerializer)
        {
            string strParam = string.Empty;
            using (var memStream = new MemoryStream())
            {
                jsonSerializer.WriteObject(memStream, dto);
                // Without rewinding, the reader would start at the end of the stream and return an
                // empty string.
                memStream.Position = 0;
                string str = new StreamReader(memStream).ReadToEnd();
                str = HttpUtility.UrlEncode(str);
                strParam = string.Format("parameter={0}", str);
                memStream.Flush();
                memStream.Close();
            }
            return strParam;
        }
        /// <summary>
        /// Returns a new serializer on each call, typed for List&lt;T&gt; rather than T.
        /// </summary>
        private static DataContractJsonSerializer GetTypedJsonSerializer<T>()
        {
            DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(List<T>));
            return dataContractJsonSerializer;
        }

        /// <summary>
        /// Looks up the request type by its full name. A type with no entry, or any lookup made
        /// before SetServerApplicationUrl fills the map, makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static string GetServiceUrlDivison<T>()
        {
            var result = _serviceUrlList[typeof(T).ToString()];
            // An empty segment, as registered for DumyDto, resolves to the original base plus
            // "eForm25/", e.g. "B/eForm25/". Any other segment fills the format, so "auth" gives
            // "B/auth/".
            if (result == string.Empty || result == null)   // dumydto
            {
                result = _originalServerApplicationUrl + CALL_URL_PREFIX;
            }
            else
            {
                result = string.Format(_serverApplicationUrl, result);
            }
            return result;
        }

        /// <summary>
        /// Fills the map once. The Count check makes later calls return at once, which also keeps
        /// Add from throwing on duplicate keys.
        /// </summary>
        private static void InitializeServiceURL()
        {
            if (_serviceUrlList.Count > 0)
            {
                return;
            }
            // Keys are Type.ToString() full names, matching the lookup in GetServiceUrlDivison;
            // AuthDto and eFormAuthDto share "auth".
            _serviceUrlList.Add(typeof(AuthDto).ToString(), "auth");
            _serviceUrlList.Add(typeof(FormDto).ToString(), CALL_URL_PREFIX + "form");
            _serviceUrlList.Add(typeof(CategoryDto).ToString(), "category");
            _serviceUrlList.Add(typeof(ExternalControlDto).ToString(), CALL_URL_PREFIX + "external");
            _serviceUrlList.Add(typeof(PageTemplateDto).ToString(), CALL_URL_PREFIX + "pageTemplate");
            _serviceUrlList.Add(typeof(eFormAuthDto).ToString(), "auth");
            _serviceUrlList.Add(typeof(DumyDto).ToString(), "");

            // This is a global ServicePointManager setting that replaces any callback set earlier;
            // certificates pass only when SslPolicyErrors is None.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, ssl) =>
            {
                return ssl == SslPolicyErrors.None;
            };
        }
        /// <summary>
        /// HttpWebResponse에 서버의 세션을 얻어옴
        /// </summary>
        /// <param name="response"></param>
        /// <param name="login"></param>
        private static void SetCookie(HttpWebResponse response, bool login = false)
        {
            if (login == false)
            {
                if (_isDotNetServer == false)
                {
                    return;
                }
            }
            // Replaces the stored headers wholesale with this response's headers. The forwarded
            // Set-Cookie is then the latest processed one, and a response without Set-Cookie makes
            // that value null.
            _headerCollection.Clear();
            for (int i = 0; i < response.Headers.Count; i++)
            {
                _headerCollection.Add(response.Headers.AllKeys[i], response.Headers.Get(i));
            }
            // Starts a new container holding only this response's parsed cookies, discarding the
            // earlier ones.
            _cookieContainer = new CookieContainer();
            foreach (Cookie c in response.Cookies)
            {
                _cookieContainer.Add(c);
            }
            // Fallback when the framework parsed no cookies: the raw header is split on ';' and
            // then on '=', and the attribute names are matched with the leading space that follows
            // each ';'.
            if (response.Cookies.Count == 0)
            {
                if (_headerCollection[HttpResponseHeader.SetCookie] != null)
                {
                    Cookie k = new Cookie();
                    string[] cookieHeader = _headerCollection[HttpResponseHeader.SetCookie].Split(';');
                    foreach (string cookieString in cookieHeader)
                    {
                        string[] cookieNameValue = cookieString.Split('=');
                        if (cookieNameValue[0] == "asp.net-session")
                        {
                            // Finding this cookie marks the server as .NET, so SetCookie keeps
                            // updating on ordinary calls, not only on login.
                            _isDotNetServer = true;
                            k.Name = cookieNameValue[0];
                            // Removing the name prefix keeps values that contain '=': the part
                            // "asp.net-session=ab=c" yields "ab=c", although the split gave three
                            // pieces.
                            k.Value = cookieString.Replace(@"asp.net-session=", string.Empty);
                        }
                        if (cookieNameValue[0] == " expires")
                        {
                            // DateTime.Parse throws on an unparseable date. Every caller runs
                            // SetCookie inside a try whose catch-all returns UNKNOWN_ERROR.
                            k.Expires = DateTime.Parse(cookieNameValue[1]);
                        }
                        if (cookieNameValue[0] == " domain")
                        {
                            k.Domain = cookieNameValue[1];
                        }
                        if (cookieNameValue[0] == " path")
                        {
                            k.Path = cookieNameValue[1];
                        }
                    }
                    _cookieContainer.Add(k);
                }
            }
        }

        /// <summary>
        /// Marks the client logged on and resets .NET detection before sending, so both flags
        /// change even if the login fails. SetCookie then runs in login mode and stores all headers
        /// and cookies of the reply.
        /// </summary>
        public static object CallLoginRemoteMethod(string remoteMethodName, AuthDto dto)
        {
            _isLogOn = true;
            _isDotNetServer = false;

            string parameters = string.Empty;

            string _serverApplicationUrl = string.Empty;
            string param = string.Empty;
            _serverApplicationUrl = GetServiceUrlDivison<AuthDto>();

            Encoding requestEncoding = Encoding.GetEncoding(RepositoryHttpRequestEncode);
            // Credentials are URL-encoded with the configured request encoding, as in the
            // dictionary overloads.
            param = string.Format("userId={0}&password={1}", HttpUtility.UrlEncode(dto.UserID, requestEncoding), HttpUtility.UrlEncode(dto.Password, requestEncoding));

            byte[] data = requestEncoding.GetBytes(param);

            // No stored Cookie header is added here; only the copied container goes with the
            // request.
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(_serverApplicationUrl + remoteMethodName);
            httpWebRequest.CookieContainer = GetCurrentCookieContainer();
            httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentLength = data.Length;

            Stream stream = null;

            try
            {
                stream = httpWebRequest.GetRequestStream();
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
            stream.Write(data, 0, data.Length);
            stream.Close();
            HttpWebResponse webResponse = null;

            try
            {
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                SetCookie(webResponse, true);
            }
            catch (WebException er)
            {
                // Login failures of any HTTP status, including 403 and 500, return the exception
                // text instead of throwing.
                HttpWebResponse httpResponse = er.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    return UNKNOWN_ERROR;
                }
                httpResponse.Close();
                return er.ToString();
            }
            catch
            {
                return UNKNOWN_ERROR;
            }
            // On success the body is returned as a string, and the caller interprets it.
            string xmlStream = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
            webResponse.Close();
            return xmlStream;
        }
        /// <summary>
        /// Posts an empty body to an auth-service path with the current cookies. SetCookie updates
        /// them only when the server was detected as .NET.
        /// </summary>
        public static object CallMaintainSessionMethod(string remoteMethodName)
        {
            string param = string.Empty;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(GetServiceUrlDivison<AuthDto>() + remoteMethodName);
            httpWebRequest.CookieContainer = GetCurrentCookieContainer();
            httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentLength = 0;
            httpWebRequest.Headers.Add(HttpRequestHeader.Cookie, _headerCollection[HttpResponseHeader.SetCookie]);
            HttpWebResponse webResponse = null;
            try
            {
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                SetCookie(webResponse);
            }
            catch (WebException er)
            {
                // Every failure path replaces the shared cookie container with an empty one,
                // dropping the session. _headerCollection is left as it is, so its Set-Cookie
                // value is still forwarded by later calls.
                HttpWebResponse httpResponse = er.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    _cookieContainer = new CookieContainer();
                    return UNKNOWN_ERROR;
                }
                _cookieContainer = new CookieContainer();
                httpResponse.Close();
                return er.ToString();
            }
            catch
            {
                _cookieContainer = new CookieContainer();
                return UNKNOWN_ERROR;
            }
            string xmlStream = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
            webResponse.Close();
            return xmlStream;
        }
        /// <summary>
        /// Clears the logged-on flag first and empties the shared cookie container on every
        /// outcome, success or failure; response cookies are not passed to SetCookie.
        /// </summary>
        public static object CallLogoutRemoteMethod(string remoteMethodName)
        {
            _isLogOn = false;
            string param = string.Empty;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(GetServiceUrlDivison<AuthDto>() + remoteMethodName);
            httpWebRequest.CookieContainer = GetCurrentCookieContainer();
            httpWebRequest.ContentType = @"application/x-www-form-urlencoded; charset=utf-8";
            httpWebRequest.Method = "POST";
            httpWebRequest.Headers.Add(HttpRequestHeader.Cookie, _headerCollection[HttpResponseHeader.SetCookie]);
            httpWebRequest.ContentLength = 0;
            HttpWebResponse webResponse = null;
            try
            {
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch (WebException er)
            {
                HttpWebResponse httpResponse = er.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    _cookieContainer = new CookieContainer();
                    return UNKNOWN_ERROR;
                }
                _cookieContainer = new CookieContainer();
                httpResponse.Close();
                return er.ToString();
            }
            catch
            {
                _cookieContainer = new CookieContainer();
                return UNKNOWN_ERROR;
            }
            // Cookies are dropped before the body is read, so the session is cleared even if
            // reading the reply throws.
            _cookieContainer = new CookieContainer();
            string xmlStream = new StreamReader(webResponse.GetResponseStream()).ReadToEnd();
            webResponse.Close();
            return xmlStream;
        }
        /// <summary>
        /// 현재 쿠키 복사
        /// </summary>
        /// <returns></returns>
        private static CookieContainer GetCurrentCookieContainer()
        {

            // Copies only the cookies the shared container would send to the original base URL, so
            // cookies for other hosts or paths are left out. An empty or relative base URL makes
            // new Uri throw UriFormatException.
            CookieContainer newCC = new CookieContainer();
            if (_cookieContainer != null)
            {
                foreach (Cookie c in _cookieContainer.GetCookies(new Uri(_originalServerApplicationUrl)))
                {
                    newCC.Add(c);
                }
            }
            return newCC;
        }
        /// <summary>
        /// Builds one column per public property of T, then adds one row per item, with values in
        /// the same property order. Nullable&lt;&gt; is unwrapped because DataColumn does not
        /// accept it, so an int? property gives an Int32 column. An empty list gives the columns
        /// but no rows.
        /// </summary>
        public static DataTable CreateDataTable<T>(IEnumerable<T> list)
        {
            PropertyInfo[] info = typeof(T).GetProperties();
            DataTable tbl = new DataTable();
            foreach (var i in info)
            {
                tbl.Columns.Add(new DataColumn(i.Name, Nullable.GetUnderlyingType(i.PropertyType) ?? i.PropertyType));
            }
            foreach (T item in list)
            {
                var values = new object[info.Length];
                for (int i = 0; i < info.Length; i++)
                {
                    // No index is passed to GetValue, so an indexed property would throw
                    // TargetParameterCountException here.
                    values[i] = info[i].GetValue(item, null);
                }
                tbl.Rows.Add(values);
            }
            return tbl;
        }
    }
}
