/*
 * Holds a machine name, licence text and key, set once in the constructor and exposed read-only.
 */
namespace Cysavan.Wpf.Internal.a_a
{
    internal class RemoteLicenseUsage
    {
        private readonly string _machineName;

        private readonly string _license;

        private readonly string _key;

        public string MachineName { get { return this._machineName; } }

        public string License { get { return this._license; } }

        public string Key { get { return this._key; } }

        /// <summary>
        /// Stores the values exactly as given, without null checks or trimming.
        /// </summary>
        public RemoteLicenseUsage(string machineName, string license, string key)
        {
            _machineName = machineName;
            _license = license;
            _key = key;
        }
    }
}
