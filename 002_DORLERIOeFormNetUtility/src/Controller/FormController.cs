/*
 * Wraps the remote operations for forms: looking up a form id, reading a form, its latest version
 * number or all its versions, creating a form or a new version, and updating its data, publication
 * or use. Besides the fixed product id, the class keeps no state. All methods but GetFormId write
 * that id onto the caller's DTO before the call. Each reply is checked by runtime type: the
 * expected FormDto or list is success, a string becomes the error text, and anything else becomes
 * UNKNOWN_ERROR. On failure the methods return null or -1.
 */
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using System.Collections.Generic;

namespace DORLERIO.eForm.NetUtility.Controller
{
    public class FormController
    {
        /// <summary>
        /// Copied into every request except GetFormId; the caller's DTO is left holding this value.
        /// </summary>
        private static long PRODUCTID = 1;

        /// <summary>
        /// The DumyDto request carries no product id; only FormId of the reply is kept, and -1
        /// signals failure with error set.
        /// </summary>
        public long GetFormId(DumyDto dto, out string error)
        {
            error = string.Empty;

            object response = RemoteMethodUtility.CallRemoteMethod<DumyDto, FormDto>("get/formId", dto);
            if (response is FormDto)
            {
                return (response as FormDto).FormId;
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
        /// Returns the FormDto from the reply rather than the dto passed in; null on any failure.
        /// </summary>
        public FormDto Get(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, FormDto>("get", dto);
            if (response is FormDto)
            {
                return response as FormDto;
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
        /// Returns FormVersion of the reply, e.g. 3 when the reply's FormVersion is 3; returns -1
        /// when the reply is a string or of another type.
        /// </summary>
        public int GetRecent(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, FormDto>("get/recent", dto);
            if (response is FormDto)
            {
                return (response as FormDto).FormVersion;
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
        /// Null on failure; a list reply, even an empty one, counts as success.
        /// </summary>
        public List<FormDto> GetListAllVersion(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, List<FormDto>>("getList/allVersion", dto);
            if (response is List<FormDto>)
            {
                return response as List<FormDto>;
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

        public FormDto New(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;
            // Forms start unpublished, unlike ExternalControlController.New, which forces
            // publication on; the caller's flag is overwritten.
            dto.PublicationYN = false;
            
            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, FormDto>("new", dto);
            if (response is FormDto)
            {
                return response as FormDto;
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

        public FormDto NewVersion(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;
            // A new form version is likewise sent unpublished regardless of the caller's setting.
            dto.PublicationYN = false;

            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, FormDto>("new/version", dto);
            if (response is FormDto)
            {
                return response as FormDto;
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
        /// Only the product id is preset; every other field of dto is sent as the caller filled it.
        /// </summary>
        public FormDto UpdateFormData(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;
            
            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, FormDto>("update/formData", dto);
            if (response is FormDto)
            {
                return response as FormDto;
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

        public FormDto UpdatePublication(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, FormDto>("update/publication", dto);
            if (response is FormDto)
            {
                return response as FormDto;
            }
            else if (response is string)
            {
                // A string reply is passed through unchanged as error, so its text is whatever the
                // remote layer produced.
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
        /// Success returns the FormDto from the reply, not the dto passed in.
        /// </summary>
        public FormDto UpdateUse(FormDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<FormDto, FormDto>("update/use", dto);
            if (response is FormDto)
            {
                return response as FormDto;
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
