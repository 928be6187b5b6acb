/*
 * Declares the callback signature that receives an IntegrationArgs value.
 */
namespace Battlehub.Integration
{
    public delegate void IntegrationHandler(IntegrationArgs args);
}
