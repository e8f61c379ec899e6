/*
 * Release channels of the app; ExternalTest is the only one defined.
 */
namespace App.Dm
{
    public enum AppPublishType
    {
        ExternalTest
    }
}
