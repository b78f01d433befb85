/*
 * Property bag for one item of the saved offline form tree. It holds no logic.
 */
namespace QUAVOVEX.Sign.Class
{
    /* 오프라인 서식트리 저장 항목 (doc_list) */
    public class DocData
    {
        public string ItemCode { get; set; }
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemType { get; set; }
        public long ParentItemId { get; set; }
    }
}
