using System.ComponentModel;

namespace Lorrolor.Components.AccountBalance
{
    /// <summary>
    /// Values start at 0, so each member's value is the account level minus one, e.g. Three = 2.
    /// </summary>
    public enum AccountLevelColumnEnum
    {
        /// <summary>
        /// 一级科目
        /// </summary>        
        [Description("一级科目")]
        One = 0,
        /// <summary>
        /// 二级科目
        /// </summary>
        [Description("二级科目")]
        Two = 1,
        /// <summary>
        /// 三级科目
        /// </summary>
        [Description("三级科目")]
        Three = 2,
        /// <summary>
        /// 四级科目
        /// </summary>
        [Description("四级科目")]
        Four = 3,
    }
}
