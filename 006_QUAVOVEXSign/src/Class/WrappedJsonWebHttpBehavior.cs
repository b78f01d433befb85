/*
 * Replaces the request formatter and adds an error handler for WebHttp endpoints.
 * GetRequestDispatchFormatter wraps the formatter of each POST operation whose parameters are not
 * a Stream. The wrapper reads the raw body as JSON and fills parameters by key name. ErrorAnswer
 * turns service exceptions into a 400 reply carrying the message. RawContentTypeMapper is what
 * makes bodies reach the wrapper as raw bytes, so it must be set on the binding for this to work.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;

namespace QUAVOVEX.Sign.Class
{
    /// <summary>
    /// Mono 의 WebServiceHost 에서 태블릿 요청 받기 (WcfWebService, Mono 에서만). Mono 는 WrappedRequest JSON 본문의
    /// 매개변수를 하나만 읽고(login2, initSet, selMiddleList4, SavePenDrawing, LoadPenDrawing), 빈 JSON 본문과 서비스
    /// 예외의 fault 응답에서 프로그램이 끝남. 그래서 본문은 모두 Raw 로 받아(RawContentTypeMapper) Stream 이 아닌 매개변수는
    /// {"매개변수명": 값} 을 여기서 읽고(빈 본문은 .NET 처럼 null), 예외는 400 과 그 메시지로 답함.
    /// </summary>
    public class WrappedJsonWebHttpBehavior : WebHttpBehavior
    {
        /// <summary>
        /// Returns Raw for every content type, so WCF never parses JSON or XML bodies itself.
        /// </summary>
        public class RawContentTypeMapper : WebContentTypeMapper
        {
            public override WebContentFormat GetMessageFormatForContentType(string contentType)
            {
                return WebContentFormat.Raw;
            }
        }

        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            IDispatchMessageFormatter formatter = base.GetRequestDispatchFormatter(operationDescription, endpoint);
            MessagePartDescriptionCollection parts = operationDescription.Messages[0].Body.Parts;
            // GET operations, operations without parameters, and operations whose first parameter
            // is a Stream keep the base formatter unchanged.
            if (operationDescription.Behaviors.Find<WebGetAttribute>() != null || parts.Count == 0 || parts[0].Type == typeof(Stream))
                return formatter;
            return new WrappedJsonRequestFormatter(formatter, parts);
        }

        protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            base.AddServerErrorHandlers(endpoint, endpointDispatcher);
            // Runs after the base handlers are added, so ErrorAnswer's ProvideFault comes last and
            // can replace their fault.
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new ErrorAnswer());
        }

        class WrappedJsonRequestFormatter : IDispatchMessageFormatter
        {
            readonly IDispatchMessageFormatter formatter;
            readonly MessagePartDescriptionCollection parts;

            public WrappedJsonRequestFormatter(IDispatchMessageFormatter formatter, MessagePartDescriptionCollection parts)
            {
                this.formatter = formatter;
                this.parts = parts;
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                // Mono 의 포맷터: WebOperationContext (매개변수 없이), Raw 메시지의 Stream 속성이 본문
                formatter.DeserializeRequest(message, new object[0]);
                // Copied into memory so the body can be handed to the JSON reader as one byte
                // array.
                MemoryStream json = new MemoryStream();
                ((Stream)message.GetType().GetProperty("Stream").GetValue(message, null)).CopyTo(json);
                // An empty body leaves every parameter as passed in, so they stay null.
                if (json.Length == 0)
                    return;

                XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(json.ToArray(), XmlDictionaryReaderQuotas.Max);
                // The JSON reader exposes the top-level object as element "root", with one child
                // element per key.
                reader.ReadStartElement("root");
                while (reader.IsStartElement())
                {
                    int i = 0;
                    // Linear search by name. For example, {"id":"a","pw":null,"x":1} on login2
                    // sets id to "a" and pw to null, and skips x.
                    while (i < parts.Count && parts[i].Name != reader.LocalName)
                        i++;
                    if (i == parts.Count)
                    {
                        reader.Skip();
                        continue;
                    }
                    // JSON null must be checked before reading. Reading its content would give an
                    // empty string, not null.
                    bool isNull = reader.GetAttribute("type") == "null";
                    // Every value becomes a string, so a JSON number 5 arrives as "5".
                    string value = reader.ReadElementContentAsString();
                    parameters[i] = isNull ? null : value;
                }
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                // Replies are left to the base formatter.
                return formatter.SerializeReply(messageVersion, parameters, result);
            }
        }

        class ErrorAnswer : IErrorHandler
        {
            public bool HandleError(Exception error)
            {
                return false;
            }

            public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
            {
                // Unknown addresses keep the default reply instead of a 400.
                if (error is EndpointNotFoundException)
                    return;
                // The exception message becomes the reply body, serialised as an XML string
                // element. That is why the content type below is XML.
                fault = Message.CreateMessage(version, (string)null, (object)error.Message);
                HttpResponseMessageProperty http = new HttpResponseMessageProperty { StatusCode = HttpStatusCode.BadRequest };
                http.Headers[HttpResponseHeader.ContentType] = "application/xml; charset=utf-8";
                fault.Properties.Add(HttpResponseMessageProperty.Name, http);
            }
        }
    }
}
