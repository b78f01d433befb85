/*
 * Carries only a user ID; ActionController posts it to the auth service's getList/action.
 */
using System.Runtime.Serialization;

namespace DORLERIO.eForm.NetUtility.Dto
{
    [DataContract]
    public class eFormAuthDto : IEFormModel
    {
        [DataMember(Name = "userId")]
        public string UserId { get; set; }
    }
}
