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
        Rejected,

        /// <summary>
        /// Created
        /// </summary>
        Created,

        /// <summary>
        /// Active
        /// </summary>
        Active,

        /// <summary>
        /// Inactive
        /// </summary>
        Inactive,

        /// <summary>
        /// Cancelled
        /// </summary>
        Cancelled
    }
}
