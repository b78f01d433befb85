/*
 * WCF REST contract of the service. WebGet operations take their values from the URL path. POST
 * operations with WrappedRequest read each parameter from the JSON body key of the same name.
 * Operations without ResponseFormat return a Stream, which is sent as the raw body. Under
 * WrappedJsonWebHttpBehavior, only POST operations whose first parameter is not a Stream get the
 * name-matching formatter. That formatter stores strings, so `object contents` arrives as a
 * string.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace QUAVOVEX.Sign.Class
{
    /// <summary>
    /// REST 서비스 (http://IP:80/jaitsign/). 태블릿 요청은 POST, 본문은 {"매개변수명": 값} 형태의 JSON
    /// (contents 는 JSON 문자열). GetDoctorList 는 form 본문, ExeDataSend 는 AutoUpdate 의 GET.
    /// </summary>
    [ServiceContract]
    public interface IService
    {
        /// <summary>
        /// Answered with a JSON string rather than a raw stream.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetDatetime", ResponseFormat = WebMessageFormat.Json)]
        string GetDatetime();

        /// <summary>
        /// Its only parameter is a Stream, so the custom behavior leaves the formatter alone. The
        /// method parses the form body itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDoctorList")]
        Stream GetDoctorList(Stream requestStream);

        /// <summary>
        /// {s} binds one path segment to s. A value containing an unescaped '/' no longer matches
        /// the template.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "TestGet/{s}", ResponseFormat = WebMessageFormat.Json)]
        string TestGet(string s);

        /// <summary>
        /// Expects the body {"s": value}. The reply is JSON-serialised.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "TestPost", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string TestPost(string s);

        /// <summary>
        /// Takes no input. The returned Stream is sent byte for byte.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "apkdown1")]
        Stream apkdown1();

        [OperationContract]
        [WebGet(UriTemplate = "apkdown2")]
        Stream apkdown2();

        /// <summary>
        /// Both values come from one JSON object, e.g. {"id":"a","pw":"b"}. Keys are matched by
        /// name, so their order in the body does not matter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "login2", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        loginUser login2(string id, string pw);

        /// <summary>
        /// Same two-key body shape as login2. The result object is serialised to JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "initSet", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        initSetting initSet(string id, string doc_save_files_yn);

        /// <summary>
        /// One key, "contents", whose JSON string value the implementation parses.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "initSet2", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream initSet2(object contents);

        /// <summary>
        /// Nine keys matched by name. Keys missing from the body leave their parameter as it was
        /// passed in.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "selMiddleList4", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream selMiddleList4(string tab, string ptno, string name, string startDate, string endDate, string deptcode, string wardcode, string drcode, string docname);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DocSend2", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream DocSend2(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DocSendimg", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream DocSendimg(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DocPreView", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream DocPreView(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DocComple_Update", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream DocComple_Update(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Doctemshare_Update", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream Doctemshare_Update(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Doc_temshare_save", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream Doc_temshare_save(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Doc_temshare_save_move", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream Doc_temshare_save_move(object contents);

        /// <summary>
        /// Two string keys. The drawing travels as an XML string inside the JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SavePenDrawing", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream SavePenDrawing(string userId, string drawingXml);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "LoadPenDrawing", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream LoadPenDrawing(string userId, string doc_id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteDoc", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream DeleteDoc(object contents);

        /// <summary>
        /// A single "ptno" key. The reply is a raw stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "selList_cd", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream selList_cd(string ptno);

        /// <summary>
        /// The whole value must fit in one path segment, so characters such as '/' must be escaped
        /// by the caller.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "ExeDataSend/{data}", ResponseFormat = WebMessageFormat.Json)]
        string ExeDataSend(string data);

        /// <summary>
        /// Same single-segment path binding as ExeDataSend.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "EmediJumin/{data}", ResponseFormat = WebMessageFormat.Json)]
        string EmediJumin(string data);

        /// <summary>
        /// Takes the contents key like the other POST operations, but answers with a JSON string
        /// instead of a stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "EmediJumin2", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string EmediJumin2(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SAPtAdd", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream SAPtAdd(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SAPtEdit", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream SAPtEdit(object contents);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SAPtRemove", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json)]
        Stream SAPtRemove(object contents);

        /// <summary>
        /// One key, jumin_no_all. The answer is JSON-serialised.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DecryptJuminAll", BodyStyle = WebMessageBodyStyle.WrappedRequest, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        string DecryptJuminAll(string jumin_no_all);
    }
}
