/*
 * Holds one Title and Order string pair, which AutoSetService matches on and saves.
 */
namespace QUAVOVEX.Sign.Popup.Service;

public class AutoSet
{

    #region [Property]

    public string Title { get; set; }

    public string Order { get; set; }

    #endregion

    #region [Constructor]

    public AutoSet(string title, string order)
    {
        Title = title;
        Order = order;
    }

    #endregion

}
