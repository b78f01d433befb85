/*
 * Creates, updates and lists categories through RemoteMethodUtility.CallRemoteMethod, where the
 * first type argument is the request DTO and the second is the type the reply is checked against.
 * Each method stamps the fixed product id onto the caller's DTO and then classifies the reply. A
 * typed reply is success, and a string becomes the error text. Anything else becomes
 * UNKNOWN_ERROR, and both failure cases return null.
 */
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using System.Collections.Generic;

namespace DORLERIO.eForm.NetUtility.Controller
{
    public class CategoryController
    {
        /// <summary>
        /// Shared by every call in this class; changing it changes the ProductId sent by all of
        /// them.
        /// </summary>
        private static long PRODUCTID = 1;

        public CategoryDto New(CategoryDto dto, out string error)
        {
            error = string.Empty;
            // Overwrites whatever ProductId the caller set, and the change stays on the caller's
            // object after the call.
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<CategoryDto, CategoryDto>("new", dto);
            if (response is CategoryDto)
            {
                return response as CategoryDto;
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

        public CategoryDto Update(CategoryDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;

            object response = RemoteMethodUtility.CallRemoteMethod<CategoryDto, CategoryDto>("update", dto);
            if (response is CategoryDto)
            {
                return response as CategoryDto;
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

        public List<CategoryItemDto> GetListAllCategoryAndForm(CategoryDto dto, out string error)
        {
            error = string.Empty;
            dto.ProductId = PRODUCTID;
            
            // The request is a CategoryDto but the reply is checked as a list of CategoryItemDto,
            // so a single-object reply falls through to the unknown-error branch.
            object response = RemoteMethodUtility.CallRemoteMethod<CategoryDto, List<CategoryItemDto>>("getList/allCategoryAndForm", dto);
            if (response is List<CategoryItemDto>)
            {
                return response as List<CategoryItemDto>;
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
