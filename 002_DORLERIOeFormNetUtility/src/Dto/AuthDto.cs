/*
 * Holds login credentials; CallLoginRemoteMethod URL-encodes both into userId and password form
 * fields for the auth service.
 */
using System.Runtime.Serialization;

namespace DORLERIO.eForm.NetUtility.Dto
{
    [DataContract]
    public class AuthDto : IEFormModel
    {
        [DataMember(Name = "userId")]
        public string UserID { get; set; }
        [DataMember(Name = "password")]
        public string Password { get; set; }
    }
}
