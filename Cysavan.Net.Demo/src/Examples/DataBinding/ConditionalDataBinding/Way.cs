namespace Cysavan.Net.Demo.Examples.DataBinding.ConditionalDataBinding {
    /// <summary>
    /// Order way
    /// </summary>
    public enum Way {
        /// <summary>
        /// Buy
        /// </summary>
        Buy,

        /// <summary>
        /// Sell
        /// </summary>
        Sell
    }
}
