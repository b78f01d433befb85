using fastJSON;
using System.Collections.Generic;
using System.Web;
using DORLERIO.eForm.NetUtility.RemoteAccess;
using DORLERIO.eForm.NetUtility.Dto;
using DORLERIO.eForm.NetUtility.Etc;

namespace DORLERIO.eForm.NetUtility.Controller
{
    public class ActionController
    {
        /// <summary>
        /// 임의 액션 리스트 목록을 얻어옴
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetListAction(eFormAuthDto dto, out string error)
        {
            error = string.Empty;
            // Raw-string mode also returns error text as a string; text that does not parse as
            // JSON is reported in error.
            var result = RemoteMethodUtility.CallRemoteMethod<eFormAuthDto, eFormAuthDto>(@"getList/action", dto, true);
            if (result is string)
            {
                var text = result as string;
                try
                {
                    var parsed = JSON.Parse(text) as Dictionary<string, object>;
                    if (parsed == null)
                    {
                        error = text;
                    }
                    return parsed;
                }
                catch (System.Exception)
                {
                    error = text;
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 임의 액션 분류 목록을 얻어옴
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetListCategotry(eFormAuthDto dto, out string error)
        {
            error = string.Empty;
            return null;
        }
    }
}
