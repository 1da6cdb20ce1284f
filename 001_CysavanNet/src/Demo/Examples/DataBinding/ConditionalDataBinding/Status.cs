namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding {
    /// <summary>
    /// Status
    /// </summary>
    public enum Status {
        /// <summary>
        /// New
        /// </summary>
        New,

        /// <summary>
        /// Open
        /// </summary>
        Open,

        /// <summary>
        /// Filled
        /// </summary>
        Filled,

        /// <summary>
        /// Rejected
        /// </summary>
        Rejected
    }
}
