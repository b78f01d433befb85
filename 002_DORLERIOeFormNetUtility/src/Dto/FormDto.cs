/*
 * Holds a form record for the "eForm25/form" service segment: with base URL "B/", requests typed
 * with it go to "B/eForm25/form/" plus the method name. Only the [DataMember] properties are
 * serialized, under their given camelCase names, and Json.NET reads the same names when a response
 * is deserialized into this type.
 */
using System.Runtime.Serialization;

namespace DORLERIO.eForm.NetUtility.Dto
{
    [DataContract]
    public class FormDto : IEFormModel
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
        /// Form content travels as a single JSON string field.
        /// </summary>
        [DataMember(Name = "formData")]
        public string FormData { get; set; }
        [DataMember(Name = "formName")]
        public string FormName { get; set; }
        [DataMember(Name = "formCode")]
        public string FormCode { get; set; }
        [DataMember(Name = "commitComment")]
        public string CommitComment { get; set; }
        /// <summary>
        /// The YN flags are bools and serialize as JSON true or false.
        /// </summary>
        [DataMember(Name = "useYN")]
        public bool UseYN { get; set; }
        [DataMember(Name = "publicationYN")]
        public bool PublicationYN { get; set; }
        /// <summary>
        /// Publication start and end dates are strings, sent and received unchanged.
        /// </summary>
        [DataMember(Name = "publicationStartDate")]
        public string PublicationStartDate { get; set; }
        [DataMember(Name = "publicationEndDate")]
        public string PublicationEndDate { get; set; }
        [DataMember(Name = "compressionYN")]
        public bool CompressionYN { get; set; }
        [DataMember(Name = "formCategoryId")]
        public long formCategoryId { get; set; }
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
