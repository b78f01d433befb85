/*
 * Holds a form payload for the "eForm25/external" service segment. Its JSON names match FormDto's,
 * minus formCode and the publication dates; only the [DataMember] properties are serialized, each
 * under its given name.
 */
using System.Runtime.Serialization;

namespace DORLERIO.eForm.NetUtility.Dto
{
    [DataContract]
    public class ExternalControlDto : IEFormModel
    {
        //Domain
        [DataMember(Name = "productId")]
        public long ProductId { get; set; }
        [DataMember(Name = "formId")]
        public long FormId { get; set; }
        [DataMember(Name = "formVersion")]
        public int FormVersion { get; set; }
        [DataMember(Name = "formType")]
        public string FormType { get; set; }
        /// <summary>
        /// Form content is carried as one string value inside the JSON.
        /// </summary>
        [DataMember(Name = "formData")]
        public string FormData { get; set; }
        [DataMember(Name = "formName")]
        public string FormName { get; set; }
        [DataMember(Name = "commitComment")]
        public string CommitComment { get; set; }
        /// <summary>
        /// The YN flags are bools, so they serialize as JSON true or false rather than as text.
        /// </summary>
        [DataMember(Name = "useYN")]
        public bool UseYN { get; set; }
        [DataMember(Name = "publicationYN")]
        public bool PublicationYN { get; set; }
        [DataMember(Name = "compressionYN")]
        public bool CompressionYN { get; set; }
        [DataMember(Name = "formCategoryId")]
        public long formCategoryId { get; set; }
        /// <summary>
        /// Audit dates are plain strings, passed through without parsing.
        /// </summary>
        [DataMember(Name = "createDate")]
        public string CreateDate { get; set; }
        [DataMember(Name = "createUserId")]
        public string CreateUserId { get; set; }
        [DataMember(Name = "updateDate")]
        public string UpdateDate { get; set; }
        [DataMember(Name = "updateUserId")]
        public string UpdateUserId { get; set; }
    }
}
