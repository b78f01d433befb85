/*
 * Holds category item fields under camelCase JSON names. The type has no entry in
 * RemoteMethodUtility's service map, so using it as a request type there makes the URL lookup
 * throw KeyNotFoundException.
 */
using System.Runtime.Serialization;

namespace DORLERIO.eForm.NetUtility.Dto
{
    [DataContract]
    public class CategoryItemDto : IEFormModel
    {
        [DataMember(Name = "productId")]
        public long ProductId { get; set; }
        [DataMember(Name = "itemType")]
        public string ItemType { get; set; }
        [DataMember(Name = "itemId")]
        public long ItemId { get; set; }
        [DataMember(Name = "itemCode")]
        public string ItemCode { get; set; }
        [DataMember(Name = "itemName")]
        public string ItemName { get; set; }
        [DataMember(Name = "parentItemId")]
        public long ParentItemId { get; set; }
        [DataMember(Name = "seq")]
        public long Seq { get; set; }
    }
}
