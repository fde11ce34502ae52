using System.Data.Common;

namespace PelsaTec.DB
{
    /// <summary>
    /// DataAdapter 行更新事件
    /// </summary>
    /// <param name="sender">事件源</param>
    /// <param name="arg">行更新参数</param>
    public delegate void AdapterRowUpdatingEvent(object sender, RowUpdatingEventArgs arg);
}
