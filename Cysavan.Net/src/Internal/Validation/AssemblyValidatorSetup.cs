namespace Cysavan.Net.Internal.Validation
{
    // Would prepare the connection to the validation service. No outside party is contacted here,
    // so there is nothing to prepare.
    internal static class AssemblyValidatorSetup
    {
        internal static void Initialize()
        {
        }
    }
}
