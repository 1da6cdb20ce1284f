/*
 * Read-only license view: validity, a message and a serialized message.
 */
namespace Cysavan.Wpf.Internal.Licenseing
{
    interface IDtComponentLicense
    { 
        string SerializedMessage { get; } 
        bool IsValid { get; }
        string Message { get; }
    }
}
