/*
 * Holds a category record, serialized under the camelCase DataMember names. RemoteMethodUtility
 * maps this type to the "category" service segment, so requests typed with it go to the base URL
 * plus "category/" and then the method name.
 */
using System.Runtime.Serialization;

namespace DORLERIO.eForm.NetUtility.Dto
{
    [DataContract]
    public class CategoryDto : IEFormModel
    {
        //Domain
        [DataMember(Name = "productId")]
        public long ProductId { get; set; }
        /// <summary>
        /// Sent as a JSON string, while ParentFormCategoryId below is a JSON number.
        /// </summary>
        [DataMember(Name = "formCategoryId")]
        public string FormCategoryId { get; set; }
        [DataMember(Name = "parentFormCategoryId")]
        public long ParentFormCategoryId { get; set; }
        [DataMember(Name = "formCategoryName")]
        public string FormCategoryName { get; set; }
        [DataMember(Name = "formCategoryCode")]
        public string FormCategoryCode { get; set; }
        [DataMember(Name = "seq")]
        public long Seq { get; set; }
        [DataMember(Name = "itemName")]
        public string ItemName { get; set; }
        /// <summary>
        /// Dates stay plain strings; nothing here parses or formats them.
        /// </summary>
        [DataMember(Name = "createDate")]
        public string CreateDate { get; set; }
        [DataMember(Name = "createUserId")]
        public string CreateUserId { get; set; }
        [DataMember(Name = "updateDate")]
        public string UpdateDate { get; set; }
        [DataMember(Name = "updateUserId")]
        public string UpdateUserId { get; set; }

        /// <summary>
        /// Serialized as a JSON boolean, true or false.
        /// </summary>
        [DataMember(Name = "insertLast")]
        public bool InsertLast { get; set; }
    }
}
