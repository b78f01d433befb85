/*
 * Wraps remote page-template operations behind synchronous methods that each return a typed result
 * plus an out error string. Each method clears error and stamps the shared product id onto the
 * caller's dto, changing it in place, whenever the dto has that field. It then passes the dto and
 * an endpoint name to RemoteMethodUtility.CallRemoteMethod. The returned object is sorted by
 * runtime type: the expected result type means success, a string is copied into error, and
 * anything else, including null, becomes RemoteMethodUtility.UNKNOWN_ERROR. Failure shows as null
 * for reference results and -1 for numeric ones, so callers should test the return value or check
 * for a non-empty error.
 */
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using System;
using System.Collections.Generic;

namespace DORLERIO.eForm.NetUtility.Controller
{
    using DumyDto = Dto.DumyDto;

    /// <summary>
    /// Holds no per-instance state, since its only field is static, so every instance behaves the
    /// same.
    /// </summary>
    public class PageTemplateController
    {
        /// <summary>
        /// Product id written into ProductId of every PageTemplateDto these methods send; being
        /// static it is shared by all instances, so changing it affects every later call.
        /// </summary>
        private static long PRODUCTID = 1L;

        /// <summary>
        /// Creates a template: besides the product id it forces CompressionYN and PublicationYN to
        /// false, overwriting whatever the caller set, so a new template always goes out
        /// uncompressed and unpublished. A null dto throws at the first assignment.
        /// </summary>
        public PageTemplateDto New(PageTemplateDto dto, out string error)
        {
            // Cleared first so a successful call leaves error empty, and the out parameter is
            // assigned on every path.
            error = String.Empty;
            dto.ProductId = PRODUCTID;
            dto.CompressionYN = false;
            dto.PublicationYN = false;

            // The result comes back as object because the helper may yield either the typed dto or
            // a string; every dto-based call in this class passes false here.
            object callResultObj = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, PageTemplateDto>("new", dto, false);
            // A null result matches neither is test and so falls through to the unknown-error
            // branch.
            if (callResultObj is PageTemplateDto)
            {
                return callResultObj as PageTemplateDto;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Like New but posts to "new/version" and resets only PublicationYN; CompressionYN keeps
        /// the caller's value.
        /// </summary>
        public PageTemplateDto NewVersion(PageTemplateDto dto, out string error)
        {
            error = String.Empty;
            dto.ProductId = PRODUCTID;
            dto.PublicationYN = false;

            object callResultObj = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, PageTemplateDto>("new/version", dto, false);
            if (callResultObj is PageTemplateDto)
            {
                return callResultObj as PageTemplateDto;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Sends the caller's dto unchanged apart from the product id; no flags are reset, unlike
        /// New and NewVersion.
        /// </summary>
        public PageTemplateDto UpdateFormData(PageTemplateDto dto, out string error)
        {
            error = String.Empty;
            dto.ProductId = PRODUCTID;

            object callResultObj = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, PageTemplateDto>("update/formData", dto, false);
            if (callResultObj is PageTemplateDto)
            {
                return callResultObj as PageTemplateDto;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Fetches the latest template but returns only its FormVersion; on failure it returns -1
        /// with error set, so check error rather than treating -1 as a version.
        /// </summary>
        public int GetRecentVersion(PageTemplateDto dto, out string error)
        {
            error = String.Empty;
            dto.ProductId = PRODUCTID;

            object callResultObj = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, PageTemplateDto>("get/recent", dto, false);
            if (callResultObj is PageTemplateDto)
            {
                return (callResultObj as PageTemplateDto).FormVersion;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return -1;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return -1;
            }
        }

        /// <summary>
        /// Publication and use updates send the caller's flag values as they are; only ProductId is
        /// overwritten.
        /// </summary>
        public PageTemplateDto UpdatePublication(PageTemplateDto dto, out string error)
        {
            error = String.Empty;
            dto.ProductId = PRODUCTID;

            object callResultObj = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, PageTemplateDto>("update/publication", dto, false);
            if (callResultObj is PageTemplateDto)
            {
                return callResultObj as PageTemplateDto;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        public PageTemplateDto UpdateUse(PageTemplateDto dto, out string error)
        {
            error = String.Empty;
            dto.ProductId = PRODUCTID;

            object callResultObj = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, PageTemplateDto>("update/use", dto, false);
            if (callResultObj is PageTemplateDto)
            {
                return callResultObj as PageTemplateDto;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Returns the single dto the endpoint sends back, or null with error set.
        /// </summary>
        public PageTemplateDto Get(PageTemplateDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object callResultObj = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, PageTemplateDto>("get", dto, false);
            if (callResultObj is PageTemplateDto)
            {
                return callResultObj as PageTemplateDto;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Unlike the other methods it takes a DumyDto, sets no product id and reads FormId from a
        /// FormDto result; -1 means failure.
        /// </summary>
        public long GetPageTemplateId(DumyDto dto, out string error)
        {
            error = String.Empty;

            object callResultObj = RemoteMethodUtility.CallRemoteMethod<DumyDto, FormDto>("get/formId", dto, false);
            if (callResultObj is FormDto)
            {
                return (callResultObj as FormDto).FormId;
            }
            else if (callResultObj is string)
            {
                error = callResultObj as string;
                return -1;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return -1;
            }
        }

        /// <summary>
        /// Posts to "getList/allVersion" and returns the list as received; an empty list still
        /// counts as success, while null means failure with error set.
        /// </summary>
        public List<PageTemplateDto> GetListAllVersion(PageTemplateDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object list = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, List<PageTemplateDto>>("getList/allVersion", dto, false);
            if (list is List<PageTemplateDto>)
            {
                return (list as List<PageTemplateDto>);
            }
            else if (list is string)
            {
                error = list as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        public List<PageTemplateDto> GetListAll(PageTemplateDto dto, out string error)
        {
            error = String.Empty;
            dto.ProductId = PRODUCTID;
            object list = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, List<PageTemplateDto>>("getList/all", dto, false);
            if (list is List<PageTemplateDto>)
            {
                return (list as List<PageTemplateDto>);
            }
            else if (list is string)
            {
                error = list as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Same as the two-argument GetListAll but lets the caller pick the endpoint; success still
        /// requires a List&lt;PageTemplateDto&gt; back, so an endpoint returning another shape ends
        /// in UNKNOWN_ERROR.
        /// </summary>
        public List<PageTemplateDto> GetListAll(PageTemplateDto dto, string remoteMethodName, out string error)
        {
            error = String.Empty;
            dto.ProductId = PRODUCTID;
            object list = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, List<PageTemplateDto>>(remoteMethodName, dto, false);
            if (list is List<PageTemplateDto>)
            {
                return (list as List<PageTemplateDto>);
            }
            else if (list is string)
            {
                error = list as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Sends caller-built key/value pairs to "getList/all" through a different CallRemoteMethod
        /// overload; no dto is built and no product id is added, so any needed value must already
        /// be in postParams.
        /// </summary>
        public List<PageTemplateDto> GetListAll(Dictionary<string, string> postParams, out string error)
        {
            error = String.Empty;

            // The argument order differs from the dto-based calls: parameters come first, the
            // endpoint name second, and no boolean flag is passed.
            object list = RemoteMethodUtility.CallRemoteMethod<PageTemplateDto, List<PageTemplateDto>>(postParams, "getList/all");
            if (list is List<PageTemplateDto>)
            {
                return (list as List<PageTemplateDto>);
            }
            else if (list is string)
            {
                error = list as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }
    }
}
