/*
 * Holds a page template record for the "eForm25/pageTemplate" service segment. Its JSON names
 * match FormDto's except that formCode is absent; only the [DataMember] properties are serialized,
 * each under its given name.
 */
using System.Runtime.Serialization;

namespace DORLERIO.eForm.NetUtility.Dto
{
    [DataContract]
    public class PageTemplateDto : IEFormModel
    {
        //Domain
        [DataMember(Name = "productId")]
        public long ProductId { get; set; }
        /// <summary>
        /// Numeric IDs are JSON numbers, and an absent value deserializes as 0.
        /// </summary>
        [DataMember(Name = "formId")]
        public long FormId { get; set; }
        [DataMember(Name = "formVersion")]
        public int FormVersion { get; set; }
        [DataMember(Name = "formType")]
        public string FormType { get; set; }
        /// <summary>
        /// Template content is carried as a single JSON string.
        /// </summary>
        [DataMember(Name = "formData")]
        public string FormData { get; set; }
        [DataMember(Name = "formName")]
        public string FormName { get; set; }
        [DataMember(Name = "commitComment")]
        public string CommitComment { get; set; }
        /// <summary>
        /// The YN flags serialize as JSON true or false, not as text.
        /// </summary>
        [DataMember(Name = "useYN")]
        public bool UseYN { get; set; }
        [DataMember(Name = "publicationYN")]
        public bool PublicationYN { get; set; }
        /// <summary>
        /// Publication and audit dates are kept as strings without parsing.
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
