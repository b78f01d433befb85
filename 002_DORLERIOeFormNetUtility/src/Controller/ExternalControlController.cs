/*
 * Wraps the remote operations for external controls: creating one or a new version, updating its
 * form data, publication or use, and reading one record, its latest version number, its form id or
 * lists of records. Every method except GetExternald stamps the fixed product id onto the caller's
 * DTO before the call, and the two create methods also preset flags. Replies are sorted by runtime
 * type. The expected DTO or list means success, a string is passed back as the error text, and
 * anything else becomes UNKNOWN_ERROR. On failure, object-returning methods return null and
 * number-returning ones return -1.
 */
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using System.Collections.Generic;

namespace DORLERIO.eForm.NetUtility.Controller
{
    public class ExternalControlController
    {
        /// <summary>
        /// This class keeps its own copy of the product id, separate from the same-named fields in
        /// CategoryController and FormController; all three are 1.
        /// </summary>
        private static long PRODUCTID = 1;

        public ExternalControlDto New(ExternalControlDto dto, out string error)
        {
            // Success leaves error as the empty string; only the failure branches overwrite it.
            error = string.Empty;
            dto.ProductId = PRODUCTID;
            // A new control is sent uncompressed and published, whatever the caller put in these
            // flags, and the caller's DTO keeps these values afterwards.
            dto.CompressionYN = false;
            dto.PublicationYN = true;

            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, ExternalControlDto>("new", dto);
            if (response is ExternalControlDto)
            {
                return response as ExternalControlDto;
            }
            else if (response is string)
            {
                error = response as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        public ExternalControlDto NewVersion(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;
            // New versions are forced to published too, but CompressionYN is sent as the caller
            // set it.
            dto.PublicationYN = true;

            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, ExternalControlDto>("new/version", dto);
            if (response is ExternalControlDto)
            {
                return response as ExternalControlDto;
            }
            else if (response is string)
            {
                error = response as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        public ExternalControlDto UpdateFormData(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, ExternalControlDto>("update/formData", dto);
            if (response is ExternalControlDto)
            {
                return response as ExternalControlDto;
            }
            else if (response is string)
            {
                error = response as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        public ExternalControlDto UpdatePublication(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            // The publication flag is not preset here, so the value in dto is what gets sent.
            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, ExternalControlDto>("update/publication", dto);
            if (response is ExternalControlDto)
            {
                return response as ExternalControlDto;
            }
            else if (response is string)
            {
                error = response as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        public ExternalControlDto UpdateUse(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, ExternalControlDto>("update/use", dto);
            if (response is ExternalControlDto)
            {
                return response as ExternalControlDto;
            }
            else if (response is string)
            {
                error = response as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        public ExternalControlDto Get(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            // Returns the record from the reply, or null on failure, so callers check error or
            // null before using it.
            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, ExternalControlDto>("get", dto);
            if (response is ExternalControlDto)
            {
                return response as ExternalControlDto;
            }
            else if (response is string)
            {
                error = response as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Sends a DumyDto without a product id and keeps only FormId from the ExternalControlDto
        /// reply; -1 marks failure, with the reason in error.
        /// </summary>
        public long GetExternald(DumyDto dto, out string error)
        {
            error = string.Empty;

            object response = RemoteMethodUtility.CallRemoteMethod<DumyDto, ExternalControlDto>("get/formId", dto);
            if (response is ExternalControlDto)
            {
                return (response as ExternalControlDto).FormId;
            }
            else if (response is string)
            {
                error = response as string;
                return -1;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return -1;
            }
        }

        /// <summary>
        /// Returns just FormVersion of the reply; -1 on failure, so check error or the sign before
        /// using the value.
        /// </summary>
        public int GetRecent(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, ExternalControlDto>("get/recent", dto);
            if (response is ExternalControlDto)
            {
                return (response as ExternalControlDto).FormVersion;
            }
            else if (response is string)
            {
                error = response as string;
                return -1;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return -1;
            }
        }

        /// <summary>
        /// Expects a list in reply; a single ExternalControlDto or a null response goes to the
        /// unknown-error branch.
        /// </summary>
        public List<ExternalControlDto> GetListAllVersion(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, List<ExternalControlDto>>("getList/allVersion", dto);
            if (response is List<ExternalControlDto>)
            {
                return response as List<ExternalControlDto>;
            }
            else if (response is string)
            {
                error = response as string;
                return null;
            }
            else
            {
                error = RemoteMethodUtility.UNKNOWN_ERROR;
                return null;
            }
        }

        /// <summary>
        /// Same request shape as GetListAllVersion but a different remote path; both return null
        /// with error set when the reply is not a list of ExternalControlDto.
        /// </summary>
        public List<ExternalControlDto> GetListAll(ExternalControlDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<ExternalControlDto, List<ExternalControlDto>>("getList/all", dto);
            if (response is List<ExternalControlDto>)
            {
                return response as List<ExternalControlDto>;
            }
            else if (response is string)
            {
                error = response as string;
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
